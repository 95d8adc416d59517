/*
 * Animates the equipment pieces under this object by swapping texture-atlas frames on a fixed
 * period. A coroutine waits overTime seconds, flips a shared two-state tick and then visits each
 * direct child. The dragon child gets its wings retextured and moved, animated equipment items
 * switch between their base and next atlas cell, and a leash with a special type cycles leash
 * frames. Every change sets TexturePosition on a MeshCreator and then calls GenerateMesh, which
 * applies the new offset. After each pass the coroutine starts itself again, so the loop keeps
 * running until it is stopped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EquipmentAnimator : MonoBehaviour 
{
    /// <summary>
    /// Alternates between 0 and 1 once per pass and is shared by every normally animated item, so
    /// they all change frame together.
    /// </summary>
    private int normalTick = 0;
    private int legendaryDragonTick = 0;
    /// <summary>
    /// Shared by both leash variants, which wrap it at different counts (2 and 4).
    /// </summary>
    private int flyLeashTick = 0;
    [SerializeField]
    private float overTime = 0.2f;
    /// <summary>
    /// Rest positions of the two left wings, captured on the first dragon pass so the 32-unit drop
    /// is measured from rest and never builds up.
    /// </summary>
    private Vector3 dragWingOrigPos;
    private Vector3 dragWing2OrigPos;
    private bool dragWingInited = false;

    private void Start()
    {
        StartCoroutine("Animate");
    }

    private IEnumerator Animate()
    {
        // Yields one frame at a time until at least overTime seconds have passed, so the real
        // period is rounded up to a frame boundary.
        float startTime = Time.time;
        while(Time.time < startTime + overTime)
        {
            yield return null;
        }

        // Toggles 0 to 1 and 1 to 0; the even value shows the shifted frame in the texture
        // setters.
        if (normalTick % 2 == 0)
            normalTick += 1;
        else
            normalTick -= 1;

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);

            if (t.name == "LegendaryDragon" && t.gameObject.activeInHierarchy)
            {
                AnimateLegendaryDragon(t);
            }

            EquipmentItem currentEquipmentItem = t.GetComponent<EquipmentItem>();
            if (currentEquipmentItem != null
                && currentEquipmentItem.CurrentEquipment.IsAnimated
                && currentEquipmentItem.gameObject.activeInHierarchy
                && t.name != "Leash")
            {
                NextTexture(currentEquipmentItem);
            }

            if (t.name == "Leash" && t.gameObject.activeInHierarchy && currentEquipmentItem.CurrentEquipment.SpecialType == "fly")
            {
                AnimateFlyLeash(t.GetComponent<MeshCreator>());
            }

            if (t.name == "Leash" && t.gameObject.activeInHierarchy && currentEquipmentItem.CurrentEquipment.SpecialType == "fly2")
            {
                AnimateFlyLeash2(t.GetComponent<MeshCreator>());
            }
        }

        // Each pass ends by launching a fresh Animate by name instead of looping inside one
        // coroutine.
        StartCoroutine("Animate");
    }

    private void AnimateFlyLeash2(MeshCreator meshCreator)
    {
        // Alternates 1, 0, giving atlas columns 1 and 0 in turn.
        flyLeashTick = (flyLeashTick + 1) % 2;

        float x = 0;
        if (flyLeashTick == 1)
            x = 1;

        meshCreator.TexturePosition = new Vector2(x, 0);
        meshCreator.GenerateMesh();
    }

    private void AnimateFlyLeash(MeshCreator meshCreator)
    {
        // Cycles 1, 2, 3, 0, so the columns shown are 1, 0, 2, 0: the base column appears between
        // each of the two other frames.
        flyLeashTick = (flyLeashTick + 1) % 4;

        float x = 0;
        if (flyLeashTick == 1)
            x = 1;
        else if (flyLeashTick == 3)
            x = 2;

        meshCreator.TexturePosition = new Vector2(x, 0);
        meshCreator.GenerateMesh();
    }

    public void NextTexture(EquipmentItem equipmentItem)
    {
        // Only the normal animation type changes anything; other types are ignored.
        switch (equipmentItem.CurrentEquipment.AnimType)
        {
            case Equipment.AnimationType.normal:
                SetNextNormalTexture(equipmentItem);
                break;
        }
    }

    private void SetNextNormalTexture(EquipmentItem equipmentItem)
    {
        MeshCreator meshCreator = equipmentItem.GetComponent<MeshCreator>();
        Vector2 initialPos = new Vector2(equipmentItem.CurrentEquipment.X, equipmentItem.CurrentEquipment.Y);

        // Frame step in atlas columns. A two-colored item keeps its overlay in the next column, so
        // its next frame sits two columns on. With base X = 4, the main mesh alternates between 4
        // and 6 and the overlay, which starts at 5, alternates between 5 and 7.
        float x = 1f;
        if (equipmentItem.CurrentEquipment.Is2Colored)
        {
            SetNextNormalTextureForShader(equipmentItem);
            x++;
        }

        // The tick is toggled before the children are visited, so on the first pass it is 1 and
        // items show their base cell.
        if (normalTick % 2 == 0)
            meshCreator.TexturePosition = new Vector2(initialPos.x + x, initialPos.y);
        else
            meshCreator.TexturePosition = initialPos;

        meshCreator.GenerateMesh();
    }

    private void SetNextNormalTextureForShader(EquipmentItem equipmentItem)
    {
        // Expects the overlay to be the first child and to carry an EquipmentItem whose X already
        // includes the one-column shift.
        EquipmentItem shader = equipmentItem.transform.GetChild(0).GetComponent<EquipmentItem>();
        MeshCreator meshCreator = shader.GetComponent<MeshCreator>();
        Vector2 initialPos = new Vector2(shader.CurrentEquipment.X, shader.CurrentEquipment.Y);

        float x = 2;

        if (normalTick % 2 == 0)
            meshCreator.TexturePosition = new Vector2(initialPos.x + x, initialPos.y);
        else
            meshCreator.TexturePosition = initialPos;

        meshCreator.GenerateMesh();
    }

    private void AnimateLegendaryDragon(Transform t)
    {
        // Cycles 1, 2, 3, 0 across passes, giving four wing poses.
        legendaryDragonTick = (legendaryDragonTick + 1) % 4;

        // Relies on a fixed child order: right wing, left wing, second left wing.
        Transform wingRtrans = t.GetChild(0);
        MeshCreator wingRMeshCreator = wingRtrans.GetComponent<MeshCreator>();

        Transform wingLtrans = t.GetChild(1);
        MeshCreator wingLMeshCreator = wingLtrans.GetComponent<MeshCreator>();

        Transform wingL2trans = t.GetChild(2);
        MeshCreator wingL2MeshCreator = wingL2trans.GetComponent<MeshCreator>();

        if (!dragWingInited)
        {
            dragWingOrigPos = wingLtrans.transform.localPosition;
            dragWing2OrigPos = wingL2trans.transform.localPosition;
            dragWingInited = true;
        }


        Vector2 uvOffsetRight = new Vector2();
        Vector2 uvOffsetLeft = new Vector2();

        Vector3 dragPos = new Vector3();
        Vector3 dragPos2 = new Vector3();
        // Ticks 0 and 2 show rest. Tick 1 uses column 1 for both wings and lowers the left wings
        // 32 units in local space. Tick 3 uses row 1 for the right wing and column 2 for the left
        // wings at rest height.
        if (legendaryDragonTick == 0 || legendaryDragonTick == 2)
        {
            uvOffsetRight = Vector3.zero;
            uvOffsetLeft = Vector3.zero;

            dragPos = dragWingOrigPos;
            dragPos2 = dragWing2OrigPos;
        }

        else if (legendaryDragonTick == 1)
        {
            uvOffsetRight = new Vector2(1, 0);
            uvOffsetLeft = new Vector2(1, 0);

            dragPos = new Vector3(dragWingOrigPos.x, dragWingOrigPos.y - 32, dragWingOrigPos.z);
            dragPos2 = new Vector3(dragWing2OrigPos.x, dragWing2OrigPos.y - 32, dragWing2OrigPos.z);
        }
        else if (legendaryDragonTick == 3)
        {
            uvOffsetRight = new Vector2(0, 1);
            uvOffsetLeft = new Vector2(2, 0);

            dragPos = dragWingOrigPos;
            dragPos2 = dragWing2OrigPos;
        }

        // The right wing is only retextured; it is never moved.
        wingRMeshCreator.TexturePosition = uvOffsetRight;

        wingLMeshCreator.TexturePosition = uvOffsetLeft;
        wingLtrans.transform.localPosition = dragPos;

        wingL2MeshCreator.TexturePosition = uvOffsetLeft;
        wingL2trans.transform.localPosition = dragPos2;

        // Meshes are rebuilt after all offsets and positions are set, so each wing is regenerated
        // once per pass.
        wingRMeshCreator.GenerateMesh();
        wingLMeshCreator.GenerateMesh();
        wingL2MeshCreator.GenerateMesh();
    }

}
