using System.IO;
using System.Linq;
using Xunit;
using zalleTec.Connector.Exceptions;

namespace zalleTec.Tests
{
    public class InvoiceJobTests
    {
        [Fact]
        public void UnknownFile_GoesToErrorStoreWithItsError()
        {
            using (var env = new TestEnv())
            {
                env.Drop("datos.zzz", "nada");

                Assert.Single(env.Files(env.Err));
                Assert.IsType<UnknownFileException>(Assert.Single(env.Errors));
                Assert.Contains("UnknownFileException", env.LogText());
            }
        }
    }
}
