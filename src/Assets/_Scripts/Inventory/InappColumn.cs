/*
 * Greys out a purchase entry once its item is owned. CheckRepeat reads an UpgradeItemsList entry
 * chosen by Index (0 reads 23, 1 reads 22, 2 reads 6). A nonzero value disables the button, hides
 * the price image and tints the image gray; zero restores all three.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class InappColumn : MonoBehaviour
{
    public int Index; // 로직을 설정하기 위한 변수 
    public Button myButton;
    public Image myImage;
    public Image priceImage;
    /// <summary>
    /// An Index outside 0 to 2 leaves the column unchanged.
    /// </summary>
    public void CheckRepeat()
    {
        switch (Index)
        {
            case 0: // 마나추천 로직 
                bool check1 = DataManager.Instance.UpgradeItemsList[23] != 0 ? true : false;
                myButton.enabled = check1 ? false : true;
                priceImage.enabled = !check1;
                myImage.color = check1 ? Color.gray : Color.white;
                break;
            case 1: // 몬스터 유인탑 구매
                bool check2 = DataManager.Instance.UpgradeItemsList[22] != 0? true : false;
                myButton.enabled = check2 ? false : true;
                priceImage.enabled = !check2;
                myImage.color = check2 ? Color.gray : Color.white;
                break;
            case 2: // 공업탑 구매
                bool check3 = DataManager.Instance.UpgradeItemsList[6] != 0 ? true : false;
                myButton.enabled = check3 ? false : true;
                priceImage.enabled = !check3;
                myImage.color = check3 ? Color.gray : Color.white;
                break;
        }
    }
}
