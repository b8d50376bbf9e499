/*
 * Decorates a castle with an optional particle effect and a sound. Awake shifts the object by
 * objectOffset, spawns the effect as a child and caches its ParticleEmitter. PlayEffect emits a
 * burst, optionally at a given position, and always plays the object's sound through
 * SystemManager.
 */
using UnityEngine;

[System.Serializable]
public class CastleSpecial : MonoBehaviour
{
	public GameObject particleEffectPrefab;
	public bool placeEffectAtTop = true;
	public Vector3 objectOffset = new Vector3(0, 0, 0);
	public Vector3 particleOffset = new Vector3(0, 0, 0);

	private ParticleEmitter particleEffect;

	// Use this for initialization
	public virtual void Awake()
	{
		transform.position += objectOffset;
		if (particleEffectPrefab)
		{
			GameObject effect = (GameObject)Instantiate(particleEffectPrefab, transform.position + particleOffset, transform.rotation);
			effect.transform.parent = gameObject.transform;

			particleEffect = (ParticleEmitter)effect.GetComponent(typeof(ParticleEmitter));
		}
	}

	public virtual void SetParticlePos(Vector3 pos)
	{
		// Moving the effect only happens when placeEffectAtTop is set; otherwise the effect stays
		// where Awake placed it.
		if (particleEffect && placeEffectAtTop)
			particleEffect.gameObject.transform.position = pos + particleOffset;
	}

	public virtual void PlayEffect()
	{
		if (particleEffect)
			particleEffect.Emit();

		SystemManager.PlaySoundFX(gameObject);
	}

	public virtual void PlayEffect(Vector3 pos)
	{
		if (particleEffect)
		{
			particleEffect.transform.position = pos + particleOffset;
			particleEffect.Emit();
		}

		SystemManager.PlaySoundFX(gameObject);
	}
}
