/*
 * Runs a destructible block that shows its health as text and swaps its material by health band,
 * with a short bruise flash on each change. At zero health it notifies listeners, spawns a break
 * effect, plays a throttled crash sound and destroys itself. Create instantiates the named prefab
 * under parent at posmodel's local position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CubeControl : TagerManager
{
    TextMesh sTextMesh;
    Material Mesh_Bruise;
    /// <summary>
    /// Index of the colour band in use; -1 means none has been chosen yet, so the first health
    /// update always loads a colour.
    /// </summary>
    int mMeshType = -1;

    public static CubeControl Create(string name, GameObject posmodel, GameObject parent)
    {
        GameObject item = WJUtils.InstantiatePrefab("Entities/Items/Prefab/"+name, parent);
        // Only the local position is copied; rotation and scale stay as in the prefab.
        item.transform.localPosition = posmodel.transform.localPosition;
        item.gameObject.SetActive(true);
        CubeControl cc = item.AddComponent<CubeControl>();
        return cc;
    }

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
        sTextMesh = WJUtils.FindComponent<TextMesh>(gameObject, "tx_health");
        Mesh_Bruise = Resources.Load<Material>("Entities/Items/Materials/bruise"); 
    }

    protected override void SetNewHealth(int health)
    {
        base.SetNewHealth(health);
        if (health <= 0)
        {
            if (ED_OnDestroyCube != null)
            {
                ED_OnDestroyCube(mEndlongIndex);
            }
            GameObject ani = WJUtils.InstantiatePrefab("Particles/posui/posui");
            ani.transform.position = transform.position;
            // The sound is throttled the same way as in BossControl, through the shared
            // s_last_destroy_time.
            if ((DateTime.Now - s_last_destroy_time).TotalSeconds >= 0.1f || !Common.IsPlaySoundEffect("SFX:crash"))
            {
                Common.PlaySoundEffect("SFX:crash");
                s_last_destroy_time = DateTime.Now;
            }
            Destroy(gameObject);
        }
        else
        {
            sTextMesh.text = health + "";
            int meshType = mMeshType;
            // The bands are: up to 20 is 0, 21–40 is 1, 41–70 is 2, 71–100 is 3, 101–130 is 4,
            // 131–160 is 5, 161–200 is 6 and above 200 is 7. For example, 85 gives 3, which loads
            // mesh_color_03.
            if (health <= 20)
            {
                meshType = 0;
            }
            else if (health > 20 && health <= 40)
            {
                meshType = 1;
            }
            else if (health > 40 && health <= 70)
            {
                meshType = 2;
            }
            else if (health > 70 && health <= 100)
            {
                meshType = 3;
            }
            else if (health > 100 && health <= 130)
            {
                meshType = 4;
            }
            else if (health > 130 && health <= 160)
            {
                meshType = 5;
            }
            else if (health > 160  && health <= 200)
            {
                meshType = 6;
            }
            else if (health > 200)
            {
                meshType = 7;
            }

            // The flash and reload happen only when the band changes, so hits within one band
            // update just the text.
            if (meshType != mMeshType)
            {
                mMeshType = meshType;
                StartCoroutine(UpdateColor(meshType));
            }
        }
    }

    /// <summary>
    /// Shows the bruise material for 0.6 s, then loads the band's colour material; the renderer is
    /// looked up by name on each call.
    /// </summary>
    IEnumerator UpdateColor(int meshType)
    {
        MeshRenderer mesh = WJUtils.FindComponent<MeshRenderer>(this.gameObject, "mesh");
        mesh.material = Mesh_Bruise;
        yield return new WaitForSeconds(0.6f);
        if (meshType != -1)
        {
            mesh.material = Resources.Load<Material>("Entities/Items/Materials/mesh_color_0" + meshType);
        }
    }
}
