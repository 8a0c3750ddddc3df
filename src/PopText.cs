/*
 * Shows short-lived floating text. Spawn builds a TextMeshPro object with an outline and a tilt,
 * then attaches a PopText that moves, scales and fades it each frame until its life ends and it
 * destroys itself.
 */
using System;
using UnityEngine;
using TMPro;

namespace AnimeCrossoverClash
{
	// A chunk of writing that pops in, drifts away and fades out.
	public class PopText : MonoBehaviour
	{
		public static void Spawn(string s, Vector3 pos, Color color, float size, float life, Vector3 drift)
		{
			// Any failure while building the text is logged and nothing is shown, so a caller
			// never sees an exception.
			try
			{
				var obj = new GameObject("PopText");
				obj.transform.position = pos;
				obj.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-10f, 10f));

				var t = obj.AddComponent<TextMeshPro>();
				t.text = s;
				t.fontSize = size;
				t.fontStyle = FontStyles.Bold | FontStyles.Italic;
				t.alignment = TextAlignmentOptions.Center;
				t.enableWordWrapping = false;
				t.color = color;
				t.outlineWidth = 0.25f;
				t.outlineColor = new Color32(15, 10, 30, 255);

				var r = obj.GetComponent<MeshRenderer>();
				if (r != null) { r.sortingOrder = 60; }

				var pop = obj.AddComponent<PopText>();
				pop.text = t;
				pop.born = Time.time;
				pop.life = life;
				pop.drift = drift;
				pop.color = color;
			}
			catch (Exception e) { Debug.Log("[Crossover] could not show text: " + e.Message); }
		}

		private TextMeshPro text;
		private float born;
		private float life;
		private Vector3 drift;
		private Color color;

		private void Update()
		{
			// t runs from 0 to 1 across the life; at 1 the whole object is destroyed.
			float t = (Time.time - born) / life;
			if (t >= 1f) { Destroy(gameObject); return; }
			transform.position += drift * Time.deltaTime;
			// The text starts at 1.6 times its size and shrinks to normal over the first 15
			// percent of its life.
			float pop = t < 0.15f ? Mathf.Lerp(1.6f, 1f, t / 0.15f) : 1f;
			transform.localScale = Vector3.one * pop;
			var c = color;
			// Alpha holds at full until 60 percent, then falls in a straight line to zero; with a
			// life of 1.1 seconds the fade begins at 0.66 seconds.
			c.a = t < 0.6f ? 1f : 1f - (t - 0.6f) / 0.4f;
			text.color = c;
		}
	}
}
