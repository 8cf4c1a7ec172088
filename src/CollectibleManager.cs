/*
 * Spawns collectible objects by chance during play and records each one so it can be removed
 * later. Awake sorts the prefabs' Collectible components into lists by rarity and gives each an id
 * equal to its prefab index. CheckCollecting draws a rarity, picks an eligible collectible of that
 * rarity, creates the prefab at a spot chosen from its type, and reports it to the achievement and
 * UI managers. ClearCollectible destroys everything spawned or registered, and then empties the
 * list.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.UI;

public class CollectibleManager : MonoBehaviour
{
    GameManager gm;
    public Transform trunkBackTr;

    int collectibleSize;
    int lv;
    int trunkSkin;
    int budSkin;

    public float collectRate;

    /// <summary>
    /// Rebuilt in Awake from the prefabs, so collectibles[i] always belongs to prefabs[i] and any
    /// Inspector value is overwritten.
    /// </summary>
    public Collectible[] collectibles;
    List<Collectible> collectibles_NORMAL;
    List<Collectible> collectibles_RARE;
    List<Collectible> collectibles_LEGEND;
    public GameObject[] prefabs;
    GameObject cCllcPrefab;
    Collectible cCllct;
    /// <summary>
    /// Every spawned collectible, plus any added through AddSceneCollectible, so ClearCollectible
    /// can destroy them all at once.
    /// </summary>
    List<GameObject> cllcInScene;
    Vector3 tVtr;

    void Awake()
    {
        cllcInScene = new List<GameObject>();

        collectibles_NORMAL = new List<Collectible>();
        collectibles_RARE = new List<Collectible>();
        collectibles_LEGEND = new List<Collectible>();

        collectibleSize = prefabs.Length;
        collectibles = new Collectible[collectibleSize];

        for (int i = 0; i < collectibleSize; i++)
        {
            // Each prefab needs a Collectible component, since the rarity switch below reads it at
            // once.
            collectibles[i] = prefabs[i].GetComponent<Collectible>();

            // A rarity outside these three, such as NONE, keeps the collectible out of every
            // random draw, though it still gets an id.
            switch (collectibles[i].cRarity)
            {
                case CollectibleRarity.NORMAL:
                    collectibles_NORMAL.Add(collectibles[i]);
                    break;

                case CollectibleRarity.RARE:
                    collectibles_RARE.Add(collectibles[i]);
                    break;

                case CollectibleRarity.LEGEND:
                    collectibles_LEGEND.Add(collectibles[i]);
                    break;
            }
            // This id is what GetRandomCllcPrefabIdxByRarity returns, and CheckCollecting uses it
            // as an index into prefabs, collectibles and the skin manager's image array.
            collectibles[i].id = i;
        }
    }

    void Start()
    {
        gm = GameManager.instance;
    }

    public void InitRecord() { }
    public void CheckCollecting(int lv)
    {
        // Random.value is in 0..1: above 0.95 gives LEGEND (about 5%), above 0.8 RARE (about 15%),
        // above 0.5 NORMAL (about 30%), and anything else spawns nothing. For example, 0.9 gives
        // RARE.
        float lotto = UnityEngine.Random.value;

        CollectibleRarity raritySelected = CollectibleRarity.NONE;
        if(lotto > 0.95f)
        {
            raritySelected = CollectibleRarity.LEGEND;
        }else
            if (lotto > 0.8f)
        {
            raritySelected = CollectibleRarity.RARE;
        }else
            if (lotto > 0.5f)
        {
            raritySelected = CollectibleRarity.NORMAL;
        }

        if(raritySelected != CollectibleRarity.NONE)
        {
            int cPrefabIdx = GetRandomCllcPrefabIdxByRarity(raritySelected);
            cCllct = collectibles[cPrefabIdx];

            // GetSpawnPos may return trunkBackTr after moving it, so its position and rotation are
            // read here before any later call moves it again.
            Transform t = GetSpawnPos(cCllct);
            cCllcPrefab = Instantiate(prefabs[cPrefabIdx], t.position, t.rotation) as GameObject;

            if(cCllct.cType == CollectibleType.CAM_HORIZONTAL) //150501
            {
                cCllcPrefab.transform.SetParent(Camera.main.transform);
            }
            else if (cCllct.cType == CollectibleType.TRUNK_VERTICAL) //150501
            {
                // The object is made a child of the trunk root and then given the spawn point's
                // local position, which was worked out relative to trunkBackTr's parent.
                cCllcPrefab.transform.SetParent(gm.trunkRoot);
                cCllcPrefab.transform.localPosition = t.localPosition;
                cCllcPrefab.transform.rotation = t.rotation;
            }
            else if (cCllct.cType == CollectibleType.TRUNK_FLY) //150531
            {
                cCllcPrefab.transform.SetParent(gm.trunkRoot);
                cCllcPrefab.transform.rotation = t.rotation;
            }
            cllcInScene.Add(cCllcPrefab); //150315
            // Achievement ids are 11 above the prefab index, so prefab 0 maps to achievement 11
            // and prefab 4 to achievement 15.
            int achId = 11 + cPrefabIdx;
            GPGSManager.instance.DoAchievement(achId);
            UIManager.instance.ShowCollectibleGet(cPrefabIdx, cCllct.cllcName
                , gm.skinm.collectibleImage[cPrefabIdx], gm.skinm.collectibleRarity[(int)cCllct.cRarity]);
        }

        // Plays on every call, including draws that spawn nothing.
        AudioManager.instance.PlayCollectible();
    }

    Transform GetSpawnPos(Collectible c)
    {
        // Types not listed below fall back to this manager's own transform.
        Transform spawnTr = transform;
        switch (c.cType)
        {
            case CollectibleType.BRANCH_FLY:
                spawnTr = gm.branchGrow.recentBranchPoint;
                break;
            case CollectibleType.CAM_HORIZONTAL:
                spawnTr = Camera.main.transform;
                break;
            case CollectibleType.TRUNK_VERTICAL:
            case CollectibleType.TRUNK_FLY:
                spawnTr = trunkBackTr;
                // Places the point 0.6 units on the far side of the marker's direction, then sets
                // its y to level - 1. For example, marker at (0,0,2) and level 3 gives (0,2,-0.6).
                spawnTr.localPosition = gm.marker.transform.position.normalized * -0.6f;
                tVtr = spawnTr.localPosition;
                tVtr.y = gm.level - 1;
                spawnTr.localPosition = tVtr;
                spawnTr.localRotation = gm.marker.transform.rotation;
                break;
        }
        return spawnTr;
    }

    public void AddSceneCollectible(GameObject go)
    {
        cllcInScene.Add(go);
    }

    public void ClearCollectible() //150615
    {
        for (int i = 0; i < cllcInScene.Count; i++)
        {
            Destroy(cllcInScene[i].gameObject);
        }
        cllcInScene.Clear();
    }

    /// <summary>
    /// Draws random indices from the chosen rarity list until one fits the selected skins and the
    /// current level, so each list must hold at least one collectible that fits; the loop ends only
    /// on a fitting draw.
    /// </summary>
    int GetRandomCllcPrefabIdxByRarity(CollectibleRarity cllcRare)
    {
        int end;
        int idx;
        int result;
        switch (cllcRare)
        {
            case CollectibleRarity.NORMAL:
                end = collectibles_NORMAL.Count;
                bool loop;
                do
                {
                    idx = UnityEngine.Random.Range(0, end);
                    Collectible c = collectibles_NORMAL[idx];
                    loop = false;
                    // A term of 0 means no requirement; budSkinTerms 2 fits only while
                    // selectBudSkin is 2.
                    if (c.budSkinTerms != 0 && gm.selectBudSkin != c.budSkinTerms)
                    {
                        loop = true;
                    }
                    if (c.trunkSkinTerms != 0 && gm.selectTrunkSkin != c.trunkSkinTerms)
                    {
                        loop = true;
                    }
                    // Level bounds include both ends: minLv 3 and maxLv 5 accept levels 3, 4 and
                    // 5.
                    if(collectibles_NORMAL[idx].minLv > gm.level || collectibles_NORMAL[idx].maxLv < gm.level)
                    {
                        loop = true;
                    }
                } while (loop);
                // Maps the list position back to the prefab index that CheckCollecting needs.
                result = collectibles_NORMAL[idx].id; //collectible id == prefab array idx
                break;
            case CollectibleRarity.RARE:
                end = collectibles_RARE.Count;
                do
                {
                    idx = UnityEngine.Random.Range(0, end);
                    Collectible c = collectibles_RARE[idx];
                    loop = false;
                    if (c.budSkinTerms != 0 && gm.selectBudSkin != c.budSkinTerms)
                    {
                        loop = true;
                    }
                    if (c.trunkSkinTerms != 0 && gm.selectTrunkSkin != c.trunkSkinTerms)
                    {
                        loop = true;
                    }
                    if (collectibles_RARE[idx].minLv > gm.level || collectibles_RARE[idx].maxLv < gm.level)
                    {
                        loop = true;
                    }
                } while (loop);
                result = collectibles_RARE[idx].id;
                break;
            case CollectibleRarity.LEGEND:
                end = collectibles_LEGEND.Count;
                do
                {
                    idx = UnityEngine.Random.Range(0, end);
                    Collectible c = collectibles_LEGEND[idx];
                    loop = false;
                    if (c.budSkinTerms != 0 && gm.selectBudSkin != c.budSkinTerms)
                    {
                        loop = true;
                    }
                    if (c.trunkSkinTerms != 0 && gm.selectTrunkSkin != c.trunkSkinTerms)
                    {
                        loop = true;
                    }
                    if (collectibles_LEGEND[idx].minLv > gm.level || collectibles_LEGEND[idx].maxLv < gm.level)
                    {
                        loop = true;
                    }
                } while (loop);
                result = collectibles_LEGEND[idx].id;
                break;

            // NONE gives index 0, but CheckCollecting only calls this with one of the three
            // rarities.
            default:
                end = 1;
                idx = 0;
                result = 0;
                break;
        }
        return result;
    }
}
