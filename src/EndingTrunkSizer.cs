/*
 * Maps a trunk skin index to a piecewise scale profile and returns the scale for a segment's
 * position along the trunk, interpolated inside the profile part that covers that height. The
 * dictionary picks a row of the jagged table, and skins not listed use row 0. SetTrunkScaleParts
 * caches the sum of that row's part lengths, which GetTrunkScaleFactor uses to turn cumulative
 * lengths into fractions of the trunk. GetTrunkScaleFactor refreshes that cache whenever the
 * requested skin differs from the stored one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One part of a profile: its length as a weight, with the scale at its start and at its end.
/// </summary>
class TrunkScalePart
{
    public float thisPartDistance;
    public float startScale, endScale;

    public TrunkScalePart(float depth, float sScale, float eScale)
    {
        thisPartDistance = depth;
        startScale = sScale;
        endScale = eScale;
    }
}

public class EndingTrunkSizer : MonoBehaviour {

    /// <summary>
    /// Skin index to row of the jagged table; for example skin 5 uses row 3 and skin 26 uses row 3.
    /// </summary>
    static Dictionary<int, int> TrunkScale = new Dictionary<int, int>
    {
        {2,1 },
        {3,1 },
        {4,1 },
        {5,3 },
        {8,4 },
        {10,1 },
        {12,1 },
        {13,2 },
        {16,2 },
        {17,2 },
        {26,3 }
    }; 
    int currentSelectedTrunkSkinIdx = 1;

    /// <summary>
    /// Part lengths are weights relative to their row's sum, not absolute heights; row 0 sums to
    /// 0.9, so its first part covers 0.1/0.9 of the trunk.
    /// </summary>
    static TrunkScalePart[][] jaggedArray_TrunkScale = new TrunkScalePart[][]
    {
        new TrunkScalePart[] 
        {
            new TrunkScalePart(0.1f,0.1f,0.8f),
            new TrunkScalePart(0.8f,0.8f,1.5f),
        },
        new TrunkScalePart[]
        {
            new TrunkScalePart(0.1f,0.1f,0.8f),
            new TrunkScalePart(0.2f,0.8f,1.2f),
            new TrunkScalePart(0.4f,1.2f,1.6f),
            new TrunkScalePart(0.4f,1.6f,1.8f),
            new TrunkScalePart(0.2f,1.8f,1.7f),
            new TrunkScalePart(0.1f,1.7f,1.7f),
        },
        new TrunkScalePart[]
        {
            new TrunkScalePart(0.2f,0.2f,0.3f),
            new TrunkScalePart(0.2f,0.3f,0.5f),
            new TrunkScalePart(0.2f,0.5f,1f),
            new TrunkScalePart(0.2f,1f,1.4f),
            new TrunkScalePart(0.2f,1.4f,1.4f),
        },
        new TrunkScalePart[]
        {
            new TrunkScalePart(0.2f,0.1f,0.2f),
            new TrunkScalePart(0.2f,0.2f,0.4f),
            new TrunkScalePart(0.2f,0.4f,0.7f),
            new TrunkScalePart(0.2f,0.7f,1.2f),
            new TrunkScalePart(0.2f,1.2f,1.8f),
        },
        new TrunkScalePart[]
        {
            new TrunkScalePart(0.1f,0.8f,1.5f),
            new TrunkScalePart(0.2f,1.5f,1.5f),
            new TrunkScalePart(0.1f,1.5f,0.8f),
            new TrunkScalePart(0.4f,0.5f,0.5f),
            new TrunkScalePart(0.1f,0.8f,1.5f),
            new TrunkScalePart(0.2f,1.5f,1.5f),
            new TrunkScalePart(0.1f,1.5f,0.8f),
        },

    };

    /// <summary>
    /// Divisor that turns cumulative part lengths into fractions; it belongs to the skin in
    /// currentSelectedTrunkSkinIdx.
    /// </summary>
    float thisSkinTotalDistSum = 0f;

    public void SetTrunkScaleParts(int skinIdx)
    {
        currentSelectedTrunkSkinIdx = skinIdx;
        int thisTGroup;
        bool hasScaleGroup = TrunkScale.TryGetValue(skinIdx, out thisTGroup);
        if (!hasScaleGroup)
        {
            thisTGroup = 0;
        }

        thisSkinTotalDistSum = 0f;
        // Row 2 has five parts of 0.2, giving a sum of 1.0.
        for (int i = 0; i < jaggedArray_TrunkScale[thisTGroup].Length; i++)
        {
            thisSkinTotalDistSum += jaggedArray_TrunkScale[thisTGroup][i].thisPartDistance;
        }
    }

    /// <summary>
    /// Scratch values reused across calls; they hold the chosen part's length and the cumulative
    /// length up to its end.
    /// </summary>
    float thisPartDist = 0f;
    float tDist = 0f;

    public float GetTrunkScaleFactor(int selectTrunkSkin, int thisTrunkIdx, int spawnedTrunkLength)
    {
        if (selectTrunkSkin != currentSelectedTrunkSkinIdx)
        {
            SetTrunkScaleParts(selectTrunkSkin);
        }

        // The cast avoids integer division: segment 3 of 10 gives 0.3.
        float refHeight = ((float)thisTrunkIdx / spawnedTrunkLength);
        int thisTGroup;
        bool hasScaleGroup = TrunkScale.TryGetValue(selectTrunkSkin, out thisTGroup);
        if (!hasScaleGroup)
        {
            thisTGroup = 0;
        }


        // Defaults to the last part, so a height past every cumulative fraction still uses a valid
        // part.
        int lastScalePartIdx = jaggedArray_TrunkScale[thisTGroup].Length - 1;
        tDist = 0f;
        thisPartDist = 0f;
        for (int i = 0; i < jaggedArray_TrunkScale[thisTGroup].Length; i++)
        {
            thisPartDist = jaggedArray_TrunkScale[thisTGroup][i].thisPartDistance;
            tDist += thisPartDist;

            float thisT = tDist / thisSkinTotalDistSum;
            // Picks the first part whose cumulative fraction reaches the height; for row 0 the
            // fractions are about 0.111 and 1.0.
            if (refHeight <= thisT)
            {
                lastScalePartIdx = i;
                break;
            }
        }

        // The height is scaled back to raw part lengths; with row 0 at refHeight 0.5 the second
        // part is chosen, tDist is 0.9, and the ratio is (0.9-0.45)/0.8 = 0.5625, which gives
        // about 1.106.
        float inverseRatio = ((tDist - refHeight * thisSkinTotalDistSum) / thisPartDist);
        float targetStartScale = jaggedArray_TrunkScale[thisTGroup][lastScalePartIdx].startScale;
        float targetEndScale = jaggedArray_TrunkScale[thisTGroup][lastScalePartIdx].endScale;

        // A ratio of 0 gives endScale and 1 gives startScale; Lerp clamps the ratio, so a height
        // beyond the top yields the last part's endScale.
        return Mathf.Lerp(targetEndScale, targetStartScale, inverseRatio);
    }
}
