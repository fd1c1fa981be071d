/*
 * Shows the remaining time on a child TextMeshPro named TimeLeftText and tints this object's
 * sprite. Init must run before PrintToTimeCounter or HideTime, and PaintWinningColor before
 * InvertColor, because the second call of each pair uses the reference that the first one fetches.
 */
using ColorfulBalls.Utils;
using UnityEngine;

using TMPro;

public class HudTimeCounter : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private TextMeshPro _hudTimeCounterText;

    public void Init()
    {
        _hudTimeCounterText = transform.Find("TimeLeftText").GetComponent<TextMeshPro>();
    }
    
    public void PaintWinningColor(Color color)
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.color = color;
    }

    public void PrintToTimeCounter(string time)
    {
        _hudTimeCounterText.text = time;
    }

    public void HideTime()
    {
        _hudTimeCounterText.enabled = false;
    }

    public void InvertColor()
    {
        spriteRenderer.color = InvertColorUtil.InvertColor(spriteRenderer.color);
    }

    public void Destroy()
    {
        Destroy(this);
    }
}
