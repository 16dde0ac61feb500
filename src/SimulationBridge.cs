/*
 * Replays recorded player input for a sequence of levels. LoadSimulationFile parses an XML asset
 * into one EventList per Level element, and StartSimulation makes the game play those levels in
 * that order while polling Simulate repeatedly. Each time the game enters PlayingGameState, the
 * events of the first remaining EventList are scheduled with Invoke at their recorded times; they
 * set steering flags, stop input, spawn a bullet pickup or add a shield charge. Completing a level
 * drops its list, so the next playing state replays the next level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.IO;
using Advance.StateMachine;

public class SimulationBridge : MonoBehaviour 
{
	public static SimulationBridge Instance;
	
	public TextAsset SimulationFile;
	
	/// <summary>
	/// Entry 0 is the level whose events OnStateChanged schedules; OnLevelComplete removes it.
	/// </summary>
	public List<EventList> LevelList;
	
	public bool IsRunning;
	
	private bool SimulateLeft = false;
	private bool SimulateRight = false;

	public GameObject BulletPickupPrefab;
	
	void Awake()
	{
		Instance = this;
	}
	
	public void LoadSimulationFile()
	{
		LevelList = new List<EventList>();
		
		if(SimulationFile != null)
		{
			using(XmlTextReader reader = new XmlTextReader(new StringReader(SimulationFile.text)))
			{
				// Clearing the resolver stops the reader from fetching external resources that the
				// document references.
				reader.XmlResolver = null;
				int index = 0;
				while(reader.Read())
				{
						if(reader.Name == "Level")
						{
							LevelList.Add(new EventList());
							int id = int.Parse(reader.GetAttribute("id"));
							String playerInputData = reader.ReadString();
							String[] inputData = playerInputData.Split(',');
							for( int i = 0; i < inputData.Length; i++ )
							{
								GameplayTrackingEvent trackingEvent = new GameplayTrackingEvent();
								// Each value packs milliseconds in its low 16 bits and the action
								// in the bits above: 131572 is 2*65536 + 500, giving action value
								// 2 at 0.5 seconds. Times therefore cap at 65.535 seconds.
								int packedEvent = int.Parse(inputData[i]);
								int mask = (1<<16 )-1;
								int milliseconds = packedEvent & mask;
								trackingEvent.Time = (float)milliseconds/1000;
								trackingEvent.TrackingAction = (GameplayTrackingAction)(packedEvent >> 16);
								LevelList[index].Events.Add(trackingEvent);
							}
							LevelList[index].LevelID = id;
							index++;
						}
				}
			}
			Debug.Log("Simulation file loaded!");
		}
		else
		{
			Debug.LogError("Simulation file not defined!");
		}
	}
	
	public void StartSimulation()
	{
		Debug.Log("Simulation started!");

		GameLogic.Instance.UseCustomLevelOrder = true;

		GameLogic.Instance.CustomLevelOrder = new List<int>();
		for (int i = 0; i < LevelList.Count; i++) 
		{
			GameLogic.Instance.CustomLevelOrder.Add(LevelList[i].LevelID);	
		}
		
		PickupSpawner[] spawners = FindObjectsOfType<PickupSpawner>();
		
		foreach(PickupSpawner spawner in spawners)
		{
			spawner.OverrideSpawning = true;
		}
		
		GameLogic.Instance.RandomLevelStart(GameDifficulty.Easy);
		
		// Simulate runs repeatedly from now on, but does nothing until OnStateChanged sets
		// IsRunning.
		InvokeRepeating( "Simulate", 0.0f, 0.001f);
		GameLogic.Instance.OnLevelCompleted.AddListener(OnLevelComplete);
		GameLogic.Instance.OnStateChanged.AddListener(OnStateChanged);
	}
	
	public void StopSimulation()
	{
		IsRunning = false;
		Debug.Log("Simulation stopped!");
		GameLogic.Instance.LoadMainMenu();
		CancelInvoke( "Simulate" );
		// Pending event invokes need their own cancel, because CancelInvoke with a name only stops
		// that one method.
		CancelInvokes();
		GameLogic.Instance.UseCustomLevelOrder = false;
		GameLogic.Instance.OnLevelCompleted.RemoveListener(OnLevelComplete);
		GameLogic.Instance.OnStateChanged.RemoveListener(OnStateChanged);
	}
	
	private void OnStateChanged(AbstractState previousState, AbstractState currentState)
	{
		if( currentState is PlayingGameState )
		{
			// Cancelling first keeps events left from an earlier level from firing into this one,
			// and the flags are cleared so steering starts neutral.
			CancelInvokes();
			IsRunning = true;
			SimulateLeft = false;
			SimulateRight = false;
			// Invoke delays count from this state change, so recorded times are relative to the
			// start of play.
			for (int i = 0; i < LevelList[0].Events.Count; i++) 
			{
				switch (LevelList[0].Events[i].TrackingAction)
				{
				case GameplayTrackingAction.Left:
						Invoke("InvokeLeft",LevelList[0].Events[i].Time);
					break;
				case GameplayTrackingAction.Right:
						Invoke("InvokeRight",LevelList[0].Events[i].Time);
					break;
				case GameplayTrackingAction.Stop:
						Invoke("InvokeStop",LevelList[0].Events[i].Time);
					break;
				case GameplayTrackingAction.PowerupBullet:
						Invoke("InvokeBullet",LevelList[0].Events[i].Time);
					break;
				case GameplayTrackingAction.PowerupShield:
						Invoke("InvokeShield",LevelList[0].Events[i].Time);
					break;
				}
			}
		}
	}
	
	private void InvokeLeft()
	{
		SimulateLeft = true;
		SimulateRight = false;
	}
	
	private void InvokeRight()
	{
		SimulateRight = true;
		SimulateLeft = false;
	}
	
	private void InvokeStop()
	{
		SimulateLeft = false;
		SimulateRight = false;
		// Besides clearing both flags, input stops at once instead of at the next Simulate call.
		PlayerStandaloneControl.Instance.StopAngularVelocityInput();
	}

	private void InvokeBullet()
	{
		AdvancePool.Instance.Spawn(BulletPickupPrefab.transform,PlayerActor.Instance.transform.position,Quaternion.identity);
	}

	private void InvokeShield()
	{
		PlayerActor.Instance.AddShieldCharge();
	}

	private void OnLevelComplete()
	{
		IsRunning = false;
		if( LevelList.Count > 0 )
		{
			LevelList.RemoveAt(0);
		}
		CancelInvokes();
	}

	private void CancelInvokes()
	{
		CancelInvoke("InvokeLeft");
		CancelInvoke("InvokeRight");
		CancelInvoke("InvokeStop");
		CancelInvoke("InvokeBullet");
		CancelInvoke("InvokeShield");
	}
	private void Simulate()
	{
		if(IsRunning)
		{
			if(PlayerStandaloneControl.Instance != null)
			{
				// Both flags set or both clear mean no steering; since InvokeLeft and InvokeRight
				// each clear the other flag, the clear case comes after InvokeStop or a state
				// reset.
				if((SimulateLeft && SimulateRight) || (!SimulateLeft && !SimulateRight))
				{
					PlayerStandaloneControl.Instance.StopAngularVelocityInput();
				}
				else if(SimulateLeft)
				{
					PlayerStandaloneControl.Instance.AngularVelocityInput(true);
				}
				else if(SimulateRight)
				{
					PlayerStandaloneControl.Instance.AngularVelocityInput(false);
				}
			}
		}
	}
	
	void OnDisable()
	{
		CancelInvoke( "Simulate" );
	}
	
	void OnDestroy()
	{	
		CancelInvoke( "Simulate" );
	}

	/// <summary>
	/// LevelID stays -1 until the parser reads the id attribute.
	/// </summary>
	[Serializable]
	public class EventList
	{
		public int LevelID;
		public List<GameplayTrackingEvent> Events;

		public EventList()
		{
			Events = new List<GameplayTrackingEvent>();
			LevelID = -1;
		}
	}
}
