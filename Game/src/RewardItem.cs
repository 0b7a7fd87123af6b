using System.Collections;
using SelbeRix.UI;
using UnityEngine;

/// <summary>
/// A reward on a tile: shown or hidden at once, or faded in or out.
/// </summary>
public class RewardItem : MonoBehaviour
{
    public float fadeTime = 0.3f;

    private CanvasGroup group
    {
        get { return gameObject.GetAddComponent<CanvasGroup>(); }
    }

    public void showCoin(bool isShow)
    {
        group.alpha = isShow ? 1f : 0f;
    }

    public IEnumerator ShowFadeEffect(bool isShow)
    {
        float from = group.alpha;
        float to = isShow ? 1f : 0f;
        for (float t = 0f; t < fadeTime; t += Time.deltaTime)
        {
            group.alpha = from + (to - from) * t / fadeTime;
            yield return null;
        }

        group.alpha = to;
    }
}

public class NormalCoinItem : RewardItem
{
}

public class PuzzleStarItem : RewardItem
{
}

public class ButterflyCoinItem : RewardItem
{
}
