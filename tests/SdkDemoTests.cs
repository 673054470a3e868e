/*
 * Drives a demo-mode GameHost through its GUI, checking that charge and gift requests come back
 * failed with code 2, that ad buttons log, and that Escape requests quit.
 */
using UnityEngine;
using Xunit;

public class SdkDemoTests
{
    [Fact]
    public void ChargeAndGiftAreAnsweredUnpaidAndEscapeEndsTheDemo()
    {
        using (GameHost host = new GameHost(sdkDemo: true))
        {
            Assert.Contains("GUI [do ChargeIndex 1]", host.Show());
            Assert.Contains("GUI isMusic : True", host.Show());
            string log = host.Do("click do ChargeIndex 1", "wait 1");
            Assert.Contains("charge 1 answered 2,1,failed", log);
            // The GUI result line repeats the logged answer: code 2, index 1, failed.
            Assert.Contains("GUI result :   resultCode:2  charge_index:1  result:failed", host.Show());
            Assert.Contains("exchange 3 answered 2,3,failed", host.Do("click gift ExchangeGift", "wait 1"));
            Assert.Contains("GUI result :   resultCode:2  charge_index:3  result:failed", host.Show());
            Assert.Contains("Ad: banner 7", host.Do("click Show Banner Ad"));
            Assert.Contains("Ad: link to moregame", host.Do("click Link to 'moregame'"));
            host.Do("key Escape");
            // Quitting is checked through the engine flag, not the log.
            Assert.True(Engine.QuitRequested);
        }
    }
}
