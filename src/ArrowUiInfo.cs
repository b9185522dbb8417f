/*
 * Holds arrow, stop and icon RectTransform references for one UI element.
 */
using UnityEngine;

public class ArrowUiInfo : MonoBehaviour
{
    public RectTransform ArrowImg;
    public RectTransform StopItImg;
    public RectTransform IconImg;
}
