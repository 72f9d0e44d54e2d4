/*
 * Loads a timeout.conf text into the shared TimeoutMap and checks lookups by group, command and
 * optional part, falling back to the caller's default, and restores the map in finally.
 */
using System.IO;
using System.Text;
using RENVATEC.Aurora.Core;
using Xunit;

namespace RENVATEC.Aurora.Tests
{
    /// <summary>
    /// timeout.conf rules: every request waits as long as the key "gid-0xCC[-ps]" says.
    /// </summary>
    [Collection("Sdk")]
    public class TimeoutMapTests
    {
        [Fact]
        public void TimeoutConf_IsKeyedByGroupCommandAndPart_ElseTheCallersDefault()
        {
            string conf = "# comment\n// comment\n9-0x0A=1234\n9-0x0A=2345\n9-0x0B-3=77\n";
            TimeoutMap.LoadTimeoutConf(new MemoryStream(Encoding.UTF8.GetBytes(conf)));
            try
            {
                // With the key given twice, the later value wins.
                Assert.Equal(2345, TimeoutMap.GetTimeout(9, 0x0A));
                Assert.Equal(77, TimeoutMap.GetTimeout(9, 0x0B, 3));
                // Part -1 misses the "-3" key, so the caller's 500 is returned.
                Assert.Equal(500, TimeoutMap.GetTimeout(9, 0x0B, -1, 500));
                Assert.Equal(TimeoutMap.DefaultTimeOut, TimeoutMap.GetTimeout(9, 0x0C));
            }
            finally
            {
                TimeoutMap.loadTimeoutConf();
            }
        }
    }
}
