/*
 * Plays a launch sequence once the rocket controller raises LensFlareOn. While the flag is on,
 * Update bends two cable blend shapes over one second, from weight 100 to 5 (52.5 at 0.5s), and
 * starts the timed sequence. The cables appear after 0.21s and start falling 0.65s later. After
 * another 2s the lens flare turns on. The flare and this component are destroyed DestroyTimer
 * seconds after that. DimFlare sets _GetDimmer one second before destruction (2s with the default
 * 3), and from then brightness drops by 10 per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
	[RequireComponent(typeof(LensFlare))]
	public class Falcon9LensFlare : MonoBehaviour
	{
		public RocketLaunchController RocketLauncher;
		public GameObject Falcon9CableOne;
		public GameObject Falcon9CableTwo;
		public float TotalSliderTime;
		private bool _GetDimmer;
		public float DestroyTimer = 3F;

		void Update()
		{
			if (RocketLauncher.LensFlareOn)
			{
				BendRope();
				StartCoroutine(DelayFlare());
			}

			if(_GetDimmer)
			{
				GetComponent<LensFlare>().brightness -= Time.deltaTime * 10;
			}
		}

		IEnumerator DelayFlare()
		{
			yield return new WaitForSeconds(0.21F);
			Falcon9CableOne.SetActive(true);
			Falcon9CableTwo.SetActive(true);

			yield return new WaitForSeconds(0.65F);
			Falcon9CableOne.GetComponent<Rigidbody>().useGravity = true;
			Falcon9CableTwo.GetComponent<Rigidbody>().useGravity = true;

			yield return new WaitForSeconds(2.00F);

			GetComponent<LensFlare>().enabled = true;

			StartCoroutine(DimFlare());
			Destroy(this, DestroyTimer);
			Destroy(GetComponent<LensFlare>(), DestroyTimer);
		}

		void BendRope()
		{
			TotalSliderTime += Time.deltaTime;
			SkinnedMeshRenderer lRenderer = Falcon9CableOne.GetComponent<SkinnedMeshRenderer>();
			lRenderer.SetBlendShapeWeight(1, Mathf.Lerp(100F, 5F, TotalSliderTime / 1F));
			SkinnedMeshRenderer lRenderer2 = Falcon9CableTwo.GetComponent<SkinnedMeshRenderer>();
			lRenderer2.SetBlendShapeWeight(0, Mathf.Lerp(100F, 5F, TotalSliderTime / 1F));
		}

		IEnumerator DimFlare()
		{
			yield return new WaitForSeconds(DestroyTimer - 1F);
			_GetDimmer = true;
		}
	}
}
