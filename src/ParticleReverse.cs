using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Flips particle effects, for example to mirror an attack toward the other side.
/// </summary>
public class ParticleReverse : MonoBehaviour
{
    [SerializeField]
    float degree = 180;
    [SerializeField]
    List<ParticleSystem> targetParticles = new List<ParticleSystem>();
	// 실행 파티클이 aniamtion이면 파티클 자체를 회전 시켜 준다.
    [SerializeField]
    List<ParticleSystem> executiveParticles = new List<ParticleSystem>();
    /// <summary>
	/// 파티클 방향 반전 (2D에서는 180도, 3D환경에서는 수치에 따라서 달라짐)
    /// </summary>
    public void Reverse()
    {
        // 180도를 명시적으로 준 이유는 파티클 시스템에서 startRotation을 (0 ~ 180)으로 해주기 때문에.
        // 즉, 180도 단위로 회전 시키지 않으면 엇박자 생김.
        this.transform.Rotate(new Vector3(0.0f, 0.0f, degree));
        // 파티클에서 180도 반전
        if (targetParticles.Count > 0)
        {
            foreach (ParticleSystem particle in targetParticles)
            {
                if (particle == null)
                    continue;
                // startRotation is in radians, so the degree value is converted; 180 adds about
                // 3.14159.
                particle.startRotation += degree * Mathf.Deg2Rad ;
            }
        }
		if (executiveParticles.Count > 0) {
			foreach( ParticleSystem particle in executiveParticles)
			{
				if( particle == null)
					continue;
				// These are turned back by the same angle, so a particle whose motion comes from
				// an animation keeps its world facing after the parent turns.
				particle.transform.Rotate( new Vector3( 0,0,degree * -1));
			}
		}
    }



}
