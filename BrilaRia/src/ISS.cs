/*
 * Tracks station health from debris hits. Each collision subtracts the debris's x scale times
 * DamageDelivered from Life and picks a damage texture by Life band. Below zero Life, the game
 * ends once: RnD is awarded from the score and the feedback menu opens after a delay.
 */
using UnityEngine;
using System.Collections.Generic;

using BrilaRia;

public class ISS : MonoBehaviour
{
	public float Life;
	public int DamageDelivered = 25;
	
	public bool GameOver;

	public List<Texture> TextureList = new List<Texture>();

	int _DamageCounter;

	void Start () 
	{
		_DamageCounter = 0;
		Life = 100;
	}

	void OnCollisionEnter2D(Collision2D p_Debris)
	{
        Life -= p_Debris.transform.localScale.x * DamageDelivered;
        Debug.Log("Damage:" + p_Debris.transform.localScale.x * DamageDelivered);
        // For example, Life 100 hit by debris of scale 1 drops to 75, which is index 1.
        // TextureList needs entries 0 through 5.
        if(Life < 0)
			_DamageCounter = 5;
		else if(Life < 20)
			_DamageCounter = 4;
		else if(Life < 40)
			_DamageCounter = 3;
		else if(Life < 60)
			_DamageCounter = 2;
		else if(Life < 80)
			_DamageCounter = 1;
		else
			_DamageCounter = 0;
		
		GetComponent<Renderer>().material.mainTexture = TextureList[_DamageCounter];
	
	// GameOver stops later collisions from awarding RnD and saving again.
	if((_DamageCounter > 4) && !GameOver)
		{
			foreach(GameObject p_DebrisActive in GameObject.FindGameObjectsWithTag("Debris"))
			{
				Destroy(p_DebrisActive, 1);
			}
			GetComponent<DebrisGenerator>().enabled = false;
			string _Score = GetComponent<DebrisGenerator>().GetScore();
			// A score of 3400 adds 3 RnD.
			IOController.Player.RnD += Mathf.Round(float.Parse(_Score) / 1000.0f);
			IOController.SavePlayer();
			IOController.UpdatePlayerColumn("RnD", IOController.Player.RnD.ToString());
			IOController.AddHighScore("SpaceDebris", _Score);

			// Quick open of feedback menu
			GameOver = true;
			Invoke("OpenFeedbackMenu", 1.25f);
		}
	}
	
	void OpenFeedbackMenu()
	{
		MenuController.Instance.OpenSubMenu(MenuController.FeedbackMenu);
	}
}
