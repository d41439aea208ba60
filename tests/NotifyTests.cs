using DigiBook.Bussiness;
using System.Collections.Generic;
using Xunit;

namespace DigiBook.Tests
{
    public class NotifyTests
    {
        [Fact]
        public void NotifyReachesEachListenerOnceAndUnregisterStopsIt()
        {
            var got = new List<string>();
            DigiNotifyDelegate a = args => got.Add("a:" + args.Data);
            DigiNotifyDelegate b = args => got.Add("b:" + args.Data);
            DigiNotifier.Register("test_tag", a);
            DigiNotifier.Register("test_tag", a);
            DigiNotifier.Register("test_tag", b);
            DigiNotifier.Notify("test_tag", 1);
            DigiNotifier.UnRegister("test_tag", a);
            DigiNotifier.Notify("test_tag", 2);
            DigiNotifier.UnRegister("test_tag", b);
            DigiNotifier.Notify("test_tag", 3);
            Assert.Equal(new[] { "a:1", "b:1", "b:2" }, got);
        }
    }
}
