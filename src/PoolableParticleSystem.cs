using UnityEngine;

/// <summary>
/// Turns on the legacy ParticleEmitter once, then destroys its GameObject after emission is
/// switched off and no particles remain.
/// </summary>
public class PoolableParticleSystem : MonoBehaviour
{
	private bool isStarted = false;
	
	public void Start()
	{
		if (!isStarted) {
			isStarted = true;
			particleEmitter.emit = true;
		}
	}

	public void Update()
	{
		if (particleEmitter.particleCount == 0 && !particleEmitter.emit) {
			SelfDestruct();
		}
	}
	
	public void SelfDestruct()
	{
		GameObject.Destroy(gameObject);
	}
}
