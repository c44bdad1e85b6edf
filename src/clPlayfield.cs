/*
 * Groups playfield objects under fixed folder transforms. Other code asks mGetParentFolder for the
 * parent that matches a numeric type code. mReset clears the projectile and particle folders
 * between rounds, and mEnabled toggles the whole playfield object.
 */
using System;
using UnityEngine;

public class clPlayfield : MonoBehaviour
{
    private Transform pTransform;

    public clTransform pFolder;

    [Serializable]
    public class clTransform
    {
        public Transform pPlayers;
        public Transform pPlatforms;
        public Transform pItems;
        public Transform pBarriers;
        public Transform pHazards;
        public Transform pEnemies;
        public Transform pProps;

        public Transform pProjectiles;
        public Transform pParticles;
    }

    public void mEnabled(bool aEnabled)
    {
        // pTransform is assigned in Awake, so this relies on Awake having run.
        pTransform.gameObject.SetActive(aEnabled);
    }

    public void mReset()
    {
        // Destroy takes effect after the current frame's update, so the children stay in the
        // hierarchy while the loop walks them.
        foreach (Transform item in pFolder.pProjectiles)
        {
            Destroy(item.gameObject);
        }

        foreach (Transform item in pFolder.pParticles)
        {
            Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Codes 0 to 6 map to the scene folders and 100 and 101 to the transient ones; any other code
    /// returns null.
    /// </summary>
    public Transform mGetParentFolder(int aType)
    {
        switch (aType)
        {
            default:
                return null;
            case 0: return pFolder.pPlayers;
            case 1: return pFolder.pPlatforms;
            case 2: return pFolder.pItems;
            case 3: return pFolder.pBarriers;
            case 4: return pFolder.pHazards;
            case 5: return pFolder.pEnemies;
            case 6: return pFolder.pProps;
            case 100: return pFolder.pProjectiles;
            case 101: return pFolder.pParticles;
        }
    }

    private void Awake()
    {
        pTransform = transform;
    }

}
