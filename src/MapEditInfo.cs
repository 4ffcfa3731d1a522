/*
 * Editor-time component that mirrors a MapObject's fields into public inspector fields and pushes
 * inspector edits back to the object. SetInitialInfo copies the object's values into both the
 * public fields and private shadow copies and binds the editor. After that, each Update compares
 * every public field with its shadow and applies any that changed to the object, sending path and
 * unlock-order changes through the editor, and copies the transform's local x/y into the object.
 * RefreshInfo re-reads the object into both sets of fields after outside changes.
 */
using System;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class MapEditInfo : MonoBehaviour
{
    public int ID;
    public MapObject.MapObjectType Type = MapObject.MapObjectType.UNKNOWN;
    public int PathID;
    public string Description = string.Empty;
    public int UnlockAtProgress;
    public int ReturnToPath = -1;
    public int ReturnToProgress = -1;

    /// <summary>
    /// Shadow copies of the last applied values; a public field that differs from its shadow is
    /// treated as an inspector edit.
    /// </summary>
    private MapObject.MapObjectType m_type = MapObject.MapObjectType.UNKNOWN;
    private int m_id;
    private string m_description = string.Empty;
    private int m_pathID;
    private int m_unlockAtProgress;
    private int m_returnToPath = -1;
    private int m_returnToProgress = -1;
    /// <summary>
    /// Stays false until SetInitialInfo runs, so Update does nothing while m_object and m_editor
    /// are unset.
    /// </summary>
    private bool m_init;
    private WorldMapEditor m_editor;
    private MapObject m_object;

    public MapObject GetMapObject()
    {
        return this.m_object;
    }

    public void RefreshInfo()
    {
        this.Type = this.m_type = this.m_object.GetType();
        this.ID = this.m_id = this.m_object.GetID();
        this.PathID = this.m_pathID = this.m_object.GetPath();
        // Description is copied without setting its shadow m_description, so the next Update
        // treats a non-empty description as an edit and writes it back to the object.
        this.Description = this.m_object.GetDescription();
        this.ReturnToPath = this.m_returnToPath = this.m_object.GetReturnToPath();
        this.ReturnToProgress = this.m_returnToProgress = this.m_object.GetReturnToProgress();
        this.UnlockAtProgress = this.m_unlockAtProgress = this.m_object.GetUnlockProgress();
        this.UpdateName();
    }

    public void SetInitialInfo(WorldMapEditor edit, MapObject obj)
    {
        this.Type = this.m_type = obj.GetType();
        this.ID = this.m_id = obj.GetID();
        this.Description = obj.GetDescription();
        this.PathID = this.m_pathID = obj.GetPath();
        this.UnlockAtProgress = this.m_unlockAtProgress = obj.GetUnlockProgress();
        this.ReturnToPath = this.m_returnToPath = obj.GetReturnToPath();
        this.ReturnToProgress = this.m_returnToProgress = obj.GetReturnToProgress();
        this.m_editor = edit;
        this.m_object = obj;
        this.m_init = true;
        DispStageId(edit.isDispStageId);
    }

    void Update()
    {
        if (this.m_init == false)
            return;

        if (this.ID != this.m_id)
            this.UpdateID(this.ID);

        if (this.Description != this.m_description)
            this.UpdateDescription(this.Description);

        if (this.Type != this.m_type)
            this.UpdateType(this.Type);

        if (this.PathID != this.m_pathID)
            this.UpdatePath(this.PathID);

        if (this.UnlockAtProgress != this.m_unlockAtProgress)
            this.UpdateUnlock(this.UnlockAtProgress);

        if (this.ReturnToPath != this.m_returnToPath)
            this.UpdateReturnToPath(this.ReturnToPath);

        if (this.ReturnToProgress != this.m_returnToProgress)
            this.UpdateReturnToProgress(this.ReturnToProgress);

        if (this.m_object == null)
            return;
        // Only x and y are compared, so a change to z alone is not written to the object.
        if (this.transform.localPosition.x != this.m_object.GetPosition().x
            || this.transform.localPosition.y != this.m_object.GetPosition().y)
            this.m_object.SetPosition(this.transform.localPosition);
    }

    private void UpdateID(int id)
    {
        Debug.Log("Updating ID:" + id);
        this.m_id = id;
        this.m_object.SetID(id);
        this.UpdateName();
    }

    private void UpdateDescription(string d)
    {
        this.m_description = d;
        this.m_object.SetDescription(d);
    }

    private void UpdateReturnToPath(int p)
    {
        this.m_returnToPath = p;
        this.m_object.SetReturnToPath(p);
    }

    private void UpdateReturnToProgress(int p)
    {
        this.m_returnToProgress = p;
        this.m_object.SetReturnToProgress(p);
    }

    private void UpdateType(MapObject.MapObjectType t)
    {
        // Puts the inspector Type back to the stored type, so the type cannot be changed from
        // here.
        this.Type = this.m_type;
    }

    private void UpdatePath(int p)
    {
        // SwitchPaths returns the path actually used, and it is stored in both fields so that a
        // result differing from p does not count as a new edit on the next frame.
        this.PathID = this.m_pathID = this.m_editor.SwitchPaths(this.m_object, p);
        this.UpdateName();
    }

    private void UpdateUnlock(int u)
    {
        this.UnlockAtProgress = this.m_unlockAtProgress = this.m_editor.ChangeProgress(this.m_object, u);
        this.UpdateName();
    }

    private void UpdateName()
    {
        // With type T, ID 12, path 2 and order 3, this gives "T 12 (path: 2, order: 3)".
        this.name = string.Empty + this.m_type + " " + this.m_id + " (path: " + this.m_pathID + ", order: " + this.m_unlockAtProgress + ")";
    }

    public int GetSpecialValue()
    {
        if (this.m_object == null)
            return 0;

        return this.m_object.GetSpecialValue();
    }

    public void SetSpecialValue(int sv)
    {
        if (this.m_object == null)
            return;

        this.m_object.SetSpecialValue(sv);
    }

    public override string ToString()
    {
        return string.Empty;
    }

    public void DispStageId(bool isDisp)
    {
        if (isDisp)
        {
            TextMesh[] textMeshObj = this.gameObject.GetComponentsInChildren<TextMesh>();
            if (textMeshObj.Length > 0)
            {
                // Every child TextMesh shows the ID, and only the first one (index 0) is also
                // moved to local y -0.7. Passing false changes nothing.
                foreach (var value in textMeshObj.Select((value, index) => new { value, index }))
                {
                    value.value.text = this.m_id.ToString();
                    if (value.index == 0)
                        Util.SetLocalY(value.value.transform, -0.7f);
                }
            }
        }
    }
}
