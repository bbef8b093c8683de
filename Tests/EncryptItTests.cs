/*
 * Checks that EncryptIt round-trips strings and bytes with one set of salt and keys. It also
 * checks that a zero key or salt value fails a trace assert with a fixed message. That failure is
 * caught by swapping the trace listeners for a recorder.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Swiss;
using Xunit;

namespace Swiss.Tests
{
    public class EncryptItTests
    {
        private readonly SaltAndKeys keys = new SaltAndKeys(1234, 52845, 22719);

        [Fact]
        public void StringsAndBytesComeBackOnlyWithTheirKey()
        {
            using (EncryptIt cipher = new EncryptIt(keys))
            {
                string encrypted = cipher.Encrypt("Open {0}");
                // The result has two upper-case hex digits per byte, so the eight characters of
                // "Open {0}" give 16 digits.
                Assert.Matches("^([0-9A-F]{2}){8}$", encrypted);
                Assert.Equal("Open {0}", cipher.Decrypt(encrypted));
                // The overload with another key returns different text rather than throwing.
                Assert.NotEqual("Open {0}", cipher.Decrypt(encrypted, 4321));
                Assert.Equal("Öffnen 打开 €", cipher.Decrypt(cipher.Encrypt("Öffnen 打开 €")));

                byte[] data = { 0, 1, 127, 128, 255 };
                byte[] result = null;
                // The byte overload fills the ref array, which may start as null.
                cipher.Decrypt(cipher.Encrypt(data), ref result);
                Assert.Equal(data, result);
            }
        }

        /// <summary>
        /// Only Fail is recorded; the Write overrides exist because TraceListener declares them
        /// abstract.
        /// </summary>
        private class FailRecorder : TraceListener
        {
            public readonly List<string> Failures = new List<string>();
            public override void Fail(string message) { Failures.Add(message); }
            public override void Fail(string message, string detail) { Failures.Add(message); }
            public override void Write(string message) { }
            public override void WriteLine(string message) { }
        }

        [Theory]
        [InlineData(0, 1, 1, "CryptKey cannot be zero")]
        [InlineData(1, 0, 1, "C1 cannot be zero")]
        [InlineData(1, 1, 0, "C2 cannot be zero")]
        public void AZeroKeyOrSaltFailsTheAssert(int cryptKey, int c1, int c2, string expected)
        {
            FailRecorder recorder = new FailRecorder();
            // The current listeners are saved so the finally block can restore them even if
            // Encrypt throws; until then only the recorder sees the failure.
            TraceListener[] listeners = new TraceListener[Trace.Listeners.Count];
            Trace.Listeners.CopyTo(listeners, 0);
            Trace.Listeners.Clear();
            Trace.Listeners.Add(recorder);
            try
            {
                new EncryptIt(cryptKey, c1, c2).Encrypt("x");
            }
            finally
            {
                Trace.Listeners.Clear();
                Trace.Listeners.AddRange(listeners);
            }
            // Exactly one failure is expected, with the fixed suffix after the named value.
            Assert.Equal(new[] { expected + ", please change this default value!" }, recorder.Failures);
        }
    }
}
