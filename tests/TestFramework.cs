using System.Windows.Forms;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: Xunit.TestFramework("Tests.TestFramework", "Tests")]

namespace Tests
{
    /// <summary>
    /// xunit's framework, with no WindowsFormsSynchronizationContext on the tests' window threads.
    /// Mono's posts every callback to one control, made on the thread that first uses it; the tests
    /// start and end many window threads, and once that one has ended, whatever an await on a
    /// window thread posts (HttpWebRequest's, inside Mono) is lost, and its request hangs.
    /// </summary>
    public class TestFramework : XunitTestFramework
    {
        public TestFramework(IMessageSink messageSink) : base(messageSink)
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }
    }
}
