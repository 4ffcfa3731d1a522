/*
 * Keeps artifact experience rows, each with an id, a type, a level and an experience number, in a
 * serialized array on a Unity asset named for its CSV sheet. Rows are appended with AddData,
 * exposed as the stored array, and written out by Dump as comma-separated lines.
 */
using System;
using System.Linq;
using UnityEngine;
using SELLEVIK.Zenbevan.Script;


public class ArtifactExperienceTable : ScriptableObject
{
	[SerializeField]
	protected ArtifactExperienceData[] data_list = new ArtifactExperienceData[] { };

	public virtual string GetMasterTableName ()
	{
		return "artifact_experience_m.csv";
	}

	public ArtifactExperienceData[] GetAllData { get { return data_list; } }

	public void AddData (ArtifactExperienceData item)
	{
		System.Array.Resize (ref data_list, data_list.Length + 1);
		data_list [data_list.Length - 1] = item;
	}

	public string Dump (ArtifactExperienceTable table)
	{
		// Select with an identity lambda yields the rows in array order unchanged; for two rows
		// (1,1,1,100) and (2,1,2,250) the output is "1,1,1,100\n2,1,2,250\n\n".
		var dumpInfo = table.GetAllData.Select (x => x);
		string resultStr = string.Empty;
		foreach (var data in dumpInfo) {
			resultStr += data.ArtifactExperienceId + ",";
			resultStr += data.ArtifactExperienceType + ",";
			resultStr += data.Level + ",";
			resultStr += data.ExperienceNum + "\n";
		}
		resultStr += "\n";
		Debug.Log (resultStr);
		return resultStr;
	}

	[System.Serializable]
	[CpLuaClass("ArtifactExperienceData")]
	public class ArtifactExperienceData
	{
		public int artifact_experience_id_;
		public int artifact_experience_type_;
		public int level_;
		public int experience_num_;

		public int ArtifactExperienceId { get { return artifact_experience_id_;}}
		public int ArtifactExperienceType { get { return artifact_experience_type_;}}
		public int Level { get { return level_;}}
		public int ExperienceNum { get { return experience_num_;}}
	}
}
