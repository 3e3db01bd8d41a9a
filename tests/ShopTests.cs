/*
 * Tests the coin shop reached from the main menu, where coins come from playing Pancake to chosen
 * scores before the shop groups, items and purchases are checked. User.coinsEarned and the
 * purchase list are statics. The constructor clears them before each test, and Dispose clears them
 * again before the base teardown, so no test sees another's coins or purchases.
 */
using UnityEngine;
using Xunit;

// The coin shop, from the main menu, with coins earned by playing Pancake. Coins and purchases are statics (not saved): each test starts without them.
public class ShopTests : GameTest
{
    public ShopTests()
    {
        User.coinsEarned = 0;
        User.ListOfItemsPurchased.Clear();
    }

    public override void Dispose()
    {
        User.coinsEarned = 0;
        User.ListOfItemsPurchased.Clear();
        base.Dispose();
    }

    // Plays Pancake from the main menu once for each score, then goes to the Pancake items.
    static void PlayPancakeThenOpenItsItems(params int[] scores)
    {
        ToMainMenu();
        for (int i = 0; i < scores.Length; i++)
        {
            // The first game is opened from the menu card and later ones from PlayAgain on the
            // results screen. Run gives each intro time to load before PlayToResults.
            Click(i == 0 ? "Pancake" : "PlayAgain");
            Run(2);
            PlayToResults(scores[i], 0);
        }
        // Menu and Yes are clicked only when a game was played; with no scores the main menu is
        // still showing.
        if (scores.Length > 0)
        {
            Click("Menu");
            Click("Yes");
        }
        Click("Shop");
        Click("Group_0_Pancake");
    }

    [Fact]
    public void ShopGroupsListTheOfferedGamesWithTheirBoughtCount()
    {
        PlayPancakeThenOpenItsItems();
        Click("Back");
        Assert.Equal(GameState.State_NegotiationMenu, State);
        Assert.Equal("0/5", Line("Group_0_Pancake/Purchased"));
        Assert.Equal("0/5", Line("Group_1_Jiujitsu/Purchased"));
        Assert.Equal("0/5", Line("Group_2_Segway/Purchased"));

        Click("Group_2_Segway");
        Assert.Equal(GameState.State_ShopItems, State);
        Assert.Equal("Segway", Line("ShopItems/Title"));
        Assert.Contains("ButtonClick", SystemAudioController.Instance.GetComponent<AudioSource>().played);
    }

    [Fact]
    public void ShopItemsShowTheirNameDescriptionAndPrice()
    {
        PlayPancakeThenOpenItsItems();
        Assert.Equal("A chef's apron for the cook.", Line("Apron/Description"));
        Assert.Equal("100", Line("Apron/PriceGroup/Price"));
        Assert.Equal("500", Line("Chrome Pan/PriceGroup/Price"));
        Assert.Equal(5, Object.FindObjectsOfType<ItemScript>().Length);
    }

    [Fact]
    public void BuyingWithCoinsFromPlayTakesThePriceAndMarksTheItem()
    {
        // Three games scored 600, 600 and 300 leave 100 coins, exactly the Apron's price, so
        // buying it brings the total to 0.
        PlayPancakeThenOpenItsItems(600, 600, 300);
        Assert.Equal("100", Line("TotalCoins/Value"));
        Click("Apron");
        Assert.Equal("Buy Apron for 100 coins?", Line("PopUpShop/Message"));
        // While the confirm popup is open, a click on another item must not land.
        Assert.False(Program.Click("Chrome Pan"));
        Click("Yes");

        Assert.Equal("0", Line("TotalCoins/Value"));
        Assert.Equal("✔", Line("Apron/Bought/Mark"));
        Assert.DoesNotContain("Apron/PriceGroup", Screen());
        Assert.False(Find("PopUpShop").activeSelf);
        Assert.Contains("ItemBought", SystemAudioController.Instance.GetComponent<AudioSource>().played);
        Click("Back");
        Assert.Equal("1/5", Line("Group_0_Pancake/Purchased"));
    }

    [Fact]
    public void WithTooFewCoinsThePurchaseIsRefused()
    {
        // A score of 0 still leaves 5 coins, below the Apron's 100. So the popup offers only OK,
        // and the purchase list stays empty.
        PlayPancakeThenOpenItsItems(0);
        Assert.Equal("5", Line("TotalCoins/Value"));
        Click("Apron");
        Assert.StartsWith("Not enough coins yet.", Line("PopUpShop/Message"));
        Assert.Equal("OK", Line("PopUpShop/No/Label"));
        Assert.DoesNotContain("PopUpShop/Yes", Screen());

        Click("OK");
        Assert.Equal("5", Line("TotalCoins/Value"));
        Assert.Equal("100", Line("Apron/PriceGroup/Price"));
        Assert.Empty(User.ListOfItemsPurchased);
    }
}
