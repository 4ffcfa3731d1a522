/*
 * Rewrites a mesh's UV sets so that uv samples an inset region and uv2 covers the full 0–1 square.
 * Only the first four vertices get values.
 */
using UnityEngine;

//表示をずらします
public class MapUVOffset : MonoBehaviour {

	/// <summary>
	/// 5/1024 is about 0.0049, so uv spans about 0.0049 to 0.9951 on each axis.
	/// </summary>
	const float Umin = 5f/1024f;
	const float Umax = 1f-(5f/1024f);
	const float Vmin = 5f/1024f;
	const float Vmax = 1f-(5f/1024f);

	/// <summary>
	/// Edits sharedMesh, so every object using that mesh sees the new UVs. Vertices past index 3
	/// keep (0,0).
	/// </summary>
	public static void BuildUVs( GameObject obj ){
		Mesh mesh=obj.GetComponent<MeshFilter>().sharedMesh;
		Vector2[] uvs=new Vector2[mesh.uv.Length];
		for( int i=0;i<mesh.uv.Length;i++ ){
			switch( i ){
				case 0: uvs[i]=new Vector2( Umin, Vmin ); break;
				case 1: uvs[i]=new Vector2( Umax, Vmax ); break;
				case 2: uvs[i]=new Vector2( Umax, Vmin ); break;
				case 3: uvs[i]=new Vector2( Umin, Vmax ); break;
			}
		}
		mesh.uv=uvs;

		Vector2[] uvs2=new Vector2[mesh.uv.Length];
		for( int i=0;i<mesh.uv.Length;i++ ){
			switch( i ){
				case 0: uvs2[i]=new Vector2( 0, 0 ); break;
				case 1: uvs2[i]=new Vector2( 1, 1 ); break;
				case 2: uvs2[i]=new Vector2( 1, 0 ); break;
				case 3: uvs2[i]=new Vector2( 0, 1 ); break;
			}
		}
		mesh.uv2=uvs2;
	}
}
