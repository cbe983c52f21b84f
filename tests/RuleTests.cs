/*
 * Checks three rules directly, with no scene running: the upgrade price helper, the step index
 * helper and the select image swap of the in-app button.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Rules the jobs rest on that need no scene.
public class RuleTests
{
    [Fact]
    public void UpgradeCost_FirstPurchaseThenSumsTheStepsRaisedEveryInvideCount()
    {
        // Count 0 expects the fifth argument. From count 1 on, the expected values form a running
        // sum: counts 1 to 5 add 100 each, reaching 500. Count 6 adds 150, which is 100 raised by
        // 50 after five purchases, giving 650. Counts 7 and 8 add 150 each, giving 950.
        Assert.Equal(500, GameManager.returnCost(0, 100, 5, 50, 500));
        Assert.Equal(100, GameManager.returnCost(1, 100, 5, 50, 500));
        Assert.Equal(500, GameManager.returnCost(5, 100, 5, 50, 500));
        Assert.Equal(650, GameManager.returnCost(6, 100, 5, 50, 500));
        Assert.Equal(950, GameManager.returnCost(8, 100, 5, 50, 500));
    }

    [Fact]
    public void InvideIndex_CountsWholeSteps()
    {
        // The expected values match whole division: 9/10 is 0, 10/10 is 1 and 29/10 is 2.
        Assert.Equal(0, DataManager.returnInvideIndex(9, 10));
        Assert.Equal(1, DataManager.returnInvideIndex(10, 10));
        Assert.Equal(2, DataManager.returnInvideIndex(29, 10));
    }

    [Fact]
    public void InappButton_ShowsTheSelectSpriteOnlyWhileSelected()
    {
        var button = new GameObject("PackagesButton", typeof(RectTransform)).AddComponent<Image>().gameObject.AddComponent<InappButton>();
        button.OnSelectSprite = new Sprite("OnSelect");
        button.OnDeSelectSprite = new Sprite("OnDeSelect");

        button.isSelected = true;
        button.DochangeMySelectImage();
        Assert.Same(button.OnSelectSprite, button.myImage.sprite);
        button.isSelected = false;
        button.DochangeMySelectImage();
        Assert.Same(button.OnDeSelectSprite, button.myImage.sprite);
    }
}
