/*
 * Returns the skins material at skinNum; an index outside the array throws.
 */
using UnityEngine;

public class SkinsStorage : MonoBehaviour
{
    public Material[] skins;

    public Material getCurrSkin(int skinNum)
    {
        return skins[skinNum];
    }
}
