/*
 * Slides the image material's flow-light texture left by 0.5 per second. _Power drops to 0 once x
 * passes -1.1 and is set back to 3 when x wraps from below -3 to -0.1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SetFlowLight : MonoBehaviour
{
	private Material material;

	private float x = -0.1f;

	private void Start()
	{
		material = GetComponent<Image>().material;
		material.SetFloat("_Power", 3f);
	}

	private void Update()
	{
		x -= Time.deltaTime * 0.5f;
		material.SetTextureOffset("_FlowlightTex", new Vector2(x, 0f));
		// Starting at -0.1, the light shows for 2 s and then stays dark for 3.8 s.
		if (x < -3f)
		{
			material.SetFloat("_Power", 3f);
			x = -0.1f;
			material.SetTextureOffset("_FlowlightTex", new Vector2(x, 0f));
		}
		else if (x < -1.1)
		{
			material.SetFloat("_Power", 0f);
		}
	}
}
