// Offers: a player out of lives arrives home and the main menu queues the shipped segmented offer: its price and running
// timer; Buy goes to the store stand-in, which answers unpaid.
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using Xunit;
using Zenject;
using static GameProcess;

public class OfferTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    const string Offer = Home + "SpecialOffer(Clone)/Window/";
    readonly List<string> logs = new List<string>();

    [Fact]
    public void OutOfLivesAtHomeShowsTheOfferWhoseBuyFailsUnpaid()
    {
        // No coins, no lives and the lives' last change set to now, so no life comes back before
        // the checks.
        ArriveHome(m => { m.SetLevel(3); m.SetCoin(0); m.SetLife(0); m.SetLifeLastChanged(DateTimeUtility.GetUnixTimestampNow()); }, logs);
        Assert.True(Find(Home + "SpecialOffer(Clone)").GetComponent<Canvas>().enabled);
        Assert.Equal("$1.99", TextOf(Offer + "Buy/Price"));
        Assert.Matches("^23:59:[0-9]{2}$", TextOf(Offer + "Timer"));   // the offer's 24 hours, running
        var container = ProjectContext.Instance.Container;
        // The offer's schedule end is moved to an hour from now. Under an hour, the timer shows
        // minutes and seconds only.
        container.Resolve<PlayerIAPData>().iapScheduleEndDate["offer_out_of_lives"] = System.DateTime.UtcNow.AddHours(1).ToString();
        EngineHost.Frames(5);
        Assert.Matches("^59:[0-9]{2}$", TextOf(Offer + "Timer"));   // an hour left

        Assert.True(EngineHost.Click(Find(Offer + "Buy")));
        EngineHost.Frames(15);
        Assert.Equal("The purchase could not be completed.", TextOf(Home + "Modal(Clone)/Window/Message"));
        var player = container.Resolve<PlayerStateData>();
        // The unpaid purchase grants neither coins nor unlimited life.
        Assert.Equal(0, (int)player.coin.Value);
        Assert.Equal(0.0, (double)player.unlimitedLifeRemainingTime.Value);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
