/*
 * Cycles loading tips for the player's side, pairing each sprite with the text at the same index.
 * Awake checks that each side's sprite and text arrays are the same length. ShowNextTips advances
 * one shared counter, so successive calls step through the tips.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipInfo : MonoBehaviour
{
    public Sprite[] ImgTipMonster;
    public Sprite[] ImgTipCar;
    public string[] InfoTipMonster;
    public string[] InfoTipCar;

    private int _carTipCount;
    private int _monsterTipCount;
    private int _currentTipIndex;

    void Awake()
    {
        if (this.ImgTipCar.Length == this.InfoTipCar.Length)
        {
            // On a length mismatch the count stays at zero.
            _carTipCount = this.ImgTipCar.Length;
        }
        else
        {
            Debug.LogError("car tip 数量不匹配");
        }

        if (this.ImgTipMonster.Length == this.InfoTipMonster.Length)
        {
            _monsterTipCount = this.ImgTipMonster.Length;
        }
        else
        {
            Debug.LogError("monster tip 数量不匹配");
        }
    }

    public void ShowNextTips(Image img, Text text, EnumDefine.EntityType selfEntityType)
    {
        if (selfEntityType == EnumDefine.EntityType.Car)
        {
            // With 3 car tips, counter values 0, 1, 2 and 3 show tips 0, 1, 2 and 0.
            img.sprite = ImgTipCar[_currentTipIndex % _carTipCount];
            text.text = InfoTipCar[_currentTipIndex % _carTipCount];
        }
        else if (selfEntityType == EnumDefine.EntityType.Monster)
        {
            img.sprite = ImgTipMonster[_currentTipIndex % _monsterTipCount];
            text.text = InfoTipMonster[_currentTipIndex % _monsterTipCount];
        }
        // The counter advances for every call, even one for another entity type that shows
        // nothing, and it is shared between both sides.
        _currentTipIndex++;

    }
}
