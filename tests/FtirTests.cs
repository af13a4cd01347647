/*
 * Checks with xUnit how FtirEvent converts to and from the native ETEvent record, and how Ftir
 * opens capture sources. The conversion tests pass addresses of stack ETEvent values, so the class
 * is unsafe. The capture tests expect failures as COMException with E_FAIL.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using Microsoft.Xna.Framework;
using Xunit;

namespace Zensalix.Xna.Input.Tests
{
    public unsafe class FtirTests
    {
        /// <summary>
        /// The general-failure HRESULT, compared with the HResult of each thrown COMException.
        /// </summary>
        private const int E_FAIL = unchecked((int)0x80004005);

        [Fact]
        public void FromNativeCarriesEveryFieldAndTheTypeRule()
        {
            ETEvent native = new ETEvent { type = 1, x = 1.5f, y = 2.5f, mass = 3.5f, frame = 4, since = 5, session_id = 6, cursor_id = 7 };
            FtirEvent ret = FtirEvent.FromNative(&native);
            Assert.Equal(new Vector2(1.5f, 2.5f), ret.Position);
            Assert.Equal(3.5f, ret.Mass);
            Assert.Equal(4, ret.Frame);
            Assert.Equal(5, ret.Since);
            Assert.Equal(6, ret.SessionId);
            Assert.Equal(7, ret.CursorId);
            Assert.True(ret.Press);
            Assert.False(ret.Release);

            // A type of 0 must give neither press nor release, and -1 below must give release
            // only.
            native.type = 0;
            ret = FtirEvent.FromNative(&native);
            Assert.False(ret.Press);
            Assert.False(ret.Release);

            native.type = -1;
            ret = FtirEvent.FromNative(&native);
            Assert.False(ret.Press);
            Assert.True(ret.Release);
        }

        [Fact]
        public void ToNativeWritesPositionAndMassOnly()
        {
            FtirEvent touch = new FtirEvent(1, new Vector2(10.0f, 20.0f), 30.0f);
            // Other fields are preset to distinct values so the asserts show ToNative leaves them
            // unchanged.
            ETEvent native = new ETEvent { type = -1, frame = 4, since = 5, session_id = 6, cursor_id = 7 };
            touch.ToNative(&native);
            Assert.Equal(10.0f, native.x);
            Assert.Equal(20.0f, native.y);
            Assert.Equal(30.0f, native.mass);
            Assert.Equal(-1, native.type);
            Assert.Equal(4, native.frame);
            Assert.Equal(5, native.since);
            Assert.Equal(6, native.session_id);
            Assert.Equal(7, native.cursor_id);
            Assert.Throws<NullReferenceException>(() => touch.ToNative(null));
        }

        [Fact]
        public void DefaultCameraServesOneSurfaceAtATimeUntilDisposed()
        {
            using (Ftir.FromCapture(null))
            {
                // A second open while the first surface is alive must fail.
                COMException ex = Assert.Throws<COMException>(() => Ftir.FromCapture(null));
                Assert.Equal(E_FAIL, ex.HResult);
            }
            // After disposal the camera opens again, and a second Dispose must not throw.
            Ftir again = Ftir.FromCapture(null);
            again.Dispose();
            again.Dispose();
        }

        [Fact]
        public void PathOpensWhenAFileCanBeReadThere()
        {
            // GetTempFileName creates an empty file, so the path exists and can be read.
            string path = Path.GetTempFileName();
            try
            {
                using (Ftir.FromCapture(path))
                {
                }
                using (Ftir.FromFile(path))
                {
                }
            }
            finally
            {
                File.Delete(path);
            }
            // Once the file is deleted, the same path must no longer open.
            COMException ex = Assert.Throws<COMException>(() => Ftir.FromCapture(path));
            Assert.Equal(E_FAIL, ex.HResult);
        }
    }
}
