/*
 * Keeps at most one service object per type, keyed by the generic argument T rather than by the
 * object's runtime type. Registering replaces any earlier entry for T and then notifies the
 * instrument given at construction; unregistering does not notify it. GetService returns
 * default(T), which is null for reference types, when nothing is registered under T.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument.Services
{
    public class ServiceBroker
    {
        #region Instance Variables
        private readonly IAudiologyInstrument _audiologyInstrument;
        private readonly Dictionary<Type, object> _exports = new Dictionary<Type, object>();
        #endregion

        #region Constructor
        public ServiceBroker(IAudiologyInstrument audiologyInstrument)
        {
            _audiologyInstrument = audiologyInstrument;
        }
        #endregion

        #region Public Methods
        public void RegisterService<T>(T service)
        {
            if (_exports.ContainsKey(typeof(T)))
            {
                _exports[typeof(T)] = service;
            }
            else
            {
                _exports.Add(typeof(T), service);
            }

            _audiologyInstrument.ServiceRegistered(service);
        }

        public void UnregisterService<T>()
        {
            _exports.Remove(typeof(T));
        }

        public T GetService<T>()
        {
            
            if (_exports.ContainsKey(typeof(T)))
            {
                return (T)_exports[typeof(T)];
            }
            else
            {
                return default(T);
            }
        }
        #endregion
    }
}
