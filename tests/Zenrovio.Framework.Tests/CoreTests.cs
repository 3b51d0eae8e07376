/*
 * Tests four framework pieces: BitMaskField reading and writing bit ranges of a ByteBuffer,
 * ArrayDictionary keyed by an enum, BasicLog routed to a log4net appender, and ConnectionPool
 * after an open fails.
 */
using System;
using System.Data.SqlClient;
using log4net.Appender;
using Xunit;
using Zenrovio.Framework.Collections;
using Zenrovio.Framework.Data;
using Zenrovio.Framework.IO;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Framework.Tests
{
    public class BitMaskFieldTests
    {
        [Fact]
        public void FieldsReadAndWriteTheirBitsOnly()
        {
            var buffer = new ByteBuffer(new byte[] { 0xA5, 0xFF, 0x00 });
            // Bits 3..12 counted from the MSB of byte 0: 00101 11111 -> 0x0BF.
            var field = new BitMaskField("f", 0, 3, 10, true, buffer);
            Assert.Equal(0x0BFu, field.ValueAsUInt);

            // 0x201 is 10000 00001 in ten bits. The high five go into bits 3..7 of byte 0, which
            // keeps its top three bits and becomes 0xB0. The low five fill the top of byte 1,
            // whose low three bits stay set, giving 0x0F.
            field.ValueAsUInt = 0x201;
            Assert.Equal(new byte[] { 0xB0, 0x0F, 0x00 }, buffer.Read(0, 3));
            Assert.Equal(0x201u, field.ValueAsUInt);

            var signed = new BitMaskField("s", 2, 0, 4, true, buffer);
            // -3 in four bits is 1101 in two's complement; it fills the high nibble of byte 2,
            // giving 0xD0, and reads back sign-extended.
            signed.ValueAsInt = -3;
            Assert.Equal(-3, signed.ValueAsInt);
            Assert.Equal(0xD0, buffer.Read(2, 1)[0]);
        }

        [Fact]
        public void DefinitionUsesMsbIndexAndLowOrderFieldsAreLittleEndian()
        {
            var buffer = new ByteBuffer(new byte[] { 0x40, 0x78, 0x56, 0x34, 0x12 });
            // 0x40 has only the bit worth 64 set, bit 6 counted from the least significant bit,
            // and the definition's index finds it there.
            Assert.True(new BitMaskField(new BitMaskFieldDefinition("flag", 0, 6, 1), buffer).ValueAsBool);
            // With false, the bytes 78 56 34 12 are read with the first as least significant,
            // giving 0x12345678.
            Assert.Equal(0x12345678u, new BitMaskField(new BitMaskFieldDefinition("addr", 1, 7, 32), false, buffer).ValueAsUInt);
        }

        [Fact]
        public void WrongLengthsAreRefused()
        {
            var buffer = new ByteBuffer(new byte[4]);
            // Start bit 8 lies past a byte and is refused at construction; the other two fail only
            // on access, because 4 bits are not a byte and 16 bits are not three bytes.
            Assert.Throws<ArgumentOutOfRangeException>(() => new BitMaskField("f", 0, 8, 4, true, buffer));
            Assert.Throws<InvalidOperationException>(() => new BitMaskField("f", 0, 0, 4, true, buffer).ValueAsByte);
            Assert.Throws<InvalidOperationException>(() => new BitMaskField("f", 0, 0, 16, true, buffer).ValueAsByteArray = new byte[3]);
        }
    }

    public class ArrayDictionaryTests
    {
        private enum Side { Left = -1, Binaural = 0, Right = 1 }

        [Fact]
        public void EnumKeyedDictionaryCoversTheEnumRange()
        {
            var dictionary = new ArrayDictionary(typeof(Side));
            dictionary.Add(Side.Left, "L");
            // A key set to null still counts as present, while a key never set does not.
            dictionary[Side.Right] = null;
            Assert.Equal("L", dictionary[Side.Left]);
            Assert.True(dictionary.Contains(Side.Right));
            Assert.False(dictionary.Contains(Side.Binaural));
            Assert.Throws<ArgumentException>(() => dictionary.Add(Side.Left, "again"));
            Assert.Throws<ArgumentException>(() => new ArrayDictionary(typeof(int)));
        }

        [Fact]
        public void DictionaryWithEmptySlotsSurvivesSerialization()
        {
            var dictionary = new ArrayDictionary(typeof(Side));
            dictionary.Add(Side.Left, "L");
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var stream = new System.IO.MemoryStream())
            {
                // Serializing with BinaryFormatter must keep unset slots unset in the copy.
                formatter.Serialize(stream, dictionary);
                stream.Position = 0;
                var copy = (ArrayDictionary)formatter.Deserialize(stream);
                Assert.Equal("L", copy[Side.Left]);
                Assert.False(copy.Contains(Side.Binaural));
                Assert.False(copy.Contains(Side.Right));
            }
        }
    }

    public class LoggingTests
    {
        [Fact]
        public void BasicLogWritesThroughLog4NetAtTheConfiguredLevel()
        {
            var appender = new MemoryAppender();
            LoggingConfigurator.Configure(appender, BasicLogLevel.Trace);
            IBasicLog log = BasicLogManager.GetLogger(typeof(LoggingTests));
            Assert.Same(log, BasicLogManager.GetLogger(typeof(LoggingTests).FullName));

            log.Trace("t");
            // A true assertion logs nothing, a false one logs at Fatal, and the
            // swallowed-exception message names the calling test method, which gives the three
            // expected events.
            log.Assert(true, "not logged");
            log.Assert(false, "failed");
            log.SwallowedExceptionDebug(1, "swallowed", new InvalidOperationException());

            var events = appender.GetEvents();
            Assert.Equal(3, events.Length);
            Assert.Equal(log4net.Core.Level.Trace, events[0].Level);
            Assert.Equal(log4net.Core.Level.Fatal, events[1].Level);
            Assert.Contains(nameof(BasicLogWritesThroughLog4NetAtTheConfiguredLevel), events[2].RenderedMessage);

            LoggingConfigurator.Configure(appender, BasicLogLevel.Warn);
            Assert.False(log.IsTraceEnabled);
            Assert.False(log.IsInfoEnabled);
            Assert.True(log.IsWarnEnabled);
        }
    }

    public class ConnectionPoolTests
    {
        [Fact]
        public void AConnectionThatFailsToOpenLeavesThePoolUsable()
        {
            // Nothing listens on port 1, so every open fails with the provider's own error.
            var pool = new ConnectionPool("Data Source=127.0.0.1,1;Connect Timeout=2", 1, typeof(SqlConnection));
            // With a pool of one, the second call still fails on the open itself, so the failed
            // first attempt did not keep the only slot.
            Assert.Throws<SqlException>(() => pool.GetConnection());
            Assert.Throws<SqlException>(() => pool.GetConnection());
        }
    }
}
