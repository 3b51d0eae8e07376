/*
 * Turns event-based BLE calls into awaitable tasks: service, characteristic and descriptor
 * discovery, value reads and notification changes. Each method creates a TaskCompletionSource and
 * attaches a handler to the matching event before it starts the operation. It then waits on the
 * source within a timeout and detaches the handler in a finally block, whether the wait completes,
 * fails or times out. An event that carries an Error faults the returned task with an
 * ApplicationException; any other event completes it, except in the notification method, which
 * also checks the new state. The only shared state is the static default timeout.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telriria.Programmer;
using Telriria.Programmer.Events;
using BLEInterfaces;
using Zenrovio.Hia;

namespace BLE.ZenvaTec
{
    /// <summary>
    /// Utilities class for BLE peripherals.
    /// </summary>
    public class ZenvaTecBLEUtilities
    {
        /// <summary>
        /// The default time out for an operation
        /// </summary>
        private static TimeSpan _defaultTimeOut = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Discovers the peripheral services asynchronous.
        /// </summary>
        /// <param name="periph">The periph.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="uuids">The specific services to discover.</param>
        /// <returns></returns>
        /// <exception cref="System.ApplicationException"></exception>
        public static async Task DiscoverPeripheralServicesAsync(IBLEPeripheral periph, CancellationToken cancellationToken, params UUID[] uuids)
        {
            // RunContinuationsAsynchronously keeps the awaiting code from running inline on the
            // thread that raises the peripheral event.
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            var onServicesUpdated = new EventHandler<BLEPeripheralErrorEventArgs>((sender, e) =>
            {
                if (e.Error != null)
                {
                    Console.WriteLine($"Error: {e.Error}, {e.InternalErrorCode}, {e.InternalErrorMessage}");
                    // The exception message holds the peripheral UUID and the reported error; the
                    // internal code and message are only printed to the console.
                    tcs.SetException(new ApplicationException($"Generated an error while discovering _services of peripheral {periph.UUID}: {e.Error}"));
                    return;
                }

                tcs.SetResult(true);
            });

            // Subscribing before DiscoverServices is called means an event raised during or right
            // after that call is still caught. While the handler is attached, any services-updated
            // event from this peripheral completes the task, not just the one this call caused.
            periph.OnPeripheralServicesUpdatedEvent += onServicesUpdated;
            try
            {
                // This await only covers starting discovery; the result arrives through the event,
                // which the next await waits for.
                await periph.DiscoverServices(uuids).ConfigureAwait(false);

                await tcs.Task.WithTimeout(cancellationToken, _defaultTimeOut).ConfigureAwait(false);
            }
            finally
            {
                // Detaching in finally stops later events from reaching the source after a timeout
                // or error.
                periph.OnPeripheralServicesUpdatedEvent -= onServicesUpdated;
            }
        }

        /// <summary>
        /// Discovers the service characteristics asynchronous.
        /// </summary>
        /// <param name="svc">The service.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="uuids">The specific characteristics to discover.</param>
        /// <returns></returns>
        /// <exception cref="System.ApplicationException"></exception>
        public static async Task DiscoverServiceCharacteristicsAsync(IBLEService svc, CancellationToken cancellationToken, params UUID[] uuids)
        {
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var onCharacteristicsUpdated = new EventHandler<BLEPeripheralErrorEventArgs>((sender, e) =>
            {
                if (e.Error != null)
                {
                    Console.WriteLine($"Error: {e.Error}, {e.InternalErrorCode}, {e.InternalErrorMessage}");
                    tcs.SetException(new ApplicationException($"Generated an error while discovering characteristics of service {svc.ID}: {e.Error}"));
                    return;
                }

                tcs.SetResult(true);
            });

            // Follows the same subscribe, start, wait and detach order as service discovery, here
            // for the service's characteristics.
            svc.OnServiceCharacteristicsUpdatedEvent += onCharacteristicsUpdated;

            try
            {
                await svc.DiscoverCharacteristics(uuids).ConfigureAwait(false);

                await tcs.Task.WithTimeout(cancellationToken, _defaultTimeOut).ConfigureAwait(false);
            }
            finally
            {
                svc.OnServiceCharacteristicsUpdatedEvent -= onCharacteristicsUpdated;
            }

        }

        /// <summary>
        /// Discovers the characteristic descriptors asynchronous.
        /// </summary>
        /// <param name="characteristic">The characteristic.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        /// <exception cref="System.ApplicationException"></exception>
        public static async Task DiscoverCharacteristicDescriptorsAsync(IBLECharacteristic characteristic, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var onDescriptorsUpdated = new EventHandler<BLEPeripheralErrorEventArgs>((sender, e) =>
            {
                if (e.Error != null)
                {
                    Console.WriteLine($"Error: {e.Error}, {e.InternalErrorCode}, {e.InternalErrorMessage}");
                    tcs.SetException(new ApplicationException($"Generated an error while discovering descriptors of characteristic {characteristic.ID}: {e.Error}"));
                    return;
                }

                tcs.SetResult(true);
            });

            // Same order for descriptors; DiscoverDescriptors takes no UUID filter.
            characteristic.OnCharacteristicDescriptorUpdatedEvent += onDescriptorsUpdated;

            try
            {
                await characteristic.DiscoverDescriptors().ConfigureAwait(false);

                await tcs.Task.WithTimeout(cancellationToken, _defaultTimeOut).ConfigureAwait(false);
            }
            finally
            {
                characteristic.OnCharacteristicDescriptorUpdatedEvent -= onDescriptorsUpdated;
            }
        }



        /// <summary>
        /// Reads a characteristic value asynchronously.
        /// </summary>
        /// <param name="chr">The BLE characteristic</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        /// <exception cref="System.ApplicationException">
        /// </exception>
        /// <remarks>
        /// The characteristic's <c>Value</c> is returned.
        /// </remarks>
        public static async Task<byte[]> ReadCharacteristicValueAsync(IBLECharacteristic chr, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            var onCharacteristicValueChanged = new EventHandler<BLECharacteristicValueChangedEventArgs>((sender, e) =>
            {
                if (e.Error != null)
                {
                    Console.WriteLine($"Error: {e.Error}, {e.InternalErrorCode}, {e.InternalErrorMessage}");
                    // Both this handler and the cancellation callback use TrySet, so whichever
                    // comes first, the event or cancellation, decides the result and the other is
                    // ignored.
                    tcs.TrySetException(new ApplicationException($"Generated an error while reading value of Characteristic {chr.ID}: {e.Error}"));
                    return;
                }

                tcs.TrySetResult(true);
            });

            chr.OnCharacteristicValueChangedEvent += onCharacteristicValueChanged;
            // Disposing the registration at the end of the using block removes the cancel callback
            // once the read is over.
            using (var ctr = cancellationToken.Register(() => tcs.TrySetCanceled()))
            {
                try
                {
                    await chr.ReadValue(false).ConfigureAwait(false);

                    await tcs.Task.WithTimeout(cancellationToken, _defaultTimeOut).ConfigureAwait(false);
                }
                finally
                {
                    chr.OnCharacteristicValueChangedEvent -= onCharacteristicValueChanged;
                }
            }


            // The event only signals completion; the bytes come from the characteristic's Value
            // property after the wait.
            return chr.Value;
        }

        /// <summary>
        /// Sets the notification state of a Characteristic
        /// </summary>
        /// <param name="characteristic">The characteristic.</param>
        /// <param name="notify">if set to <c>true</c> [notify].</param>
        /// <param name="timeout">The timeout for the operation to complete.</param>
        /// <returns></returns>
        /// <exception cref="System.ApplicationException"></exception>
        public static async Task SetCharacteristicNotificationStateAsync(IBLECharacteristic characteristic, bool notify, TimeSpan? timeout = null)
        {
            // Returning early when the state already matches avoids waiting for an event that may
            // never come.
            if (characteristic.IsNotifying == notify)
            {
                return;
            }

            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var handler = new EventHandler<BLEPeripheralErrorEventArgs>((sender, e) =>
            {
                if (e.Error != null)
                {
                    Console.WriteLine($"Error: {e.Error}, {e.InternalErrorCode}, {e.InternalErrorMessage}");
                    tcs.TrySetException(
                        new ApplicationException(
                            $"Generated an error while setting notify value of Characteristic {characteristic.ID}: {e.Error}"));
                    return;
                }

                // Events that do not report the requested state are ignored and the wait goes on.
                // For example, with notify true, an event while IsNotifying is still false leaves
                // the task pending until one reports true.
                if (notify == characteristic.IsNotifying)
                {
                    tcs.TrySetResult(true);
                }
            });
            characteristic.OnCharacteristicNotificationStateChangedEvent += handler;

            try
            {
                await characteristic.SetNotifyValue(notify).ConfigureAwait(false);

                // This overload takes no cancellation token; a null timeout falls back to the
                // 5-second default.
                await tcs.Task.WithTimeout(timeout ?? _defaultTimeOut).ConfigureAwait(false);
            }
            finally
            {
                characteristic.OnCharacteristicNotificationStateChangedEvent -= handler;
            }
        }
    }
}
