/*
 * Keeps one mapping from each Player to the XInput pad slot that joined as that player, and polls
 * every pad once per physics step. A connected pad pressing Back quits the application in any
 * scene. Mappings can only change while the scene named PlayerSelect is loaded. There, a joined
 * player's pad disconnecting or pressing B clears every mapping, and A on a free connected pad
 * claims it for the first unjoined Player. Other components read the result through
 * HasPlayerJoined, GetPlayerIndex and CountPlayersReserved.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using XInputDotNetPure;

public class ControllerManager : MonoBehaviour
{
    private static ControllerManager instance;

    /// <summary>
    /// Keyed by Player, and no two keys share a pad, because joining skips pads that are already
    /// mapped.
    /// </summary>
    private Dictionary<Player, PlayerIndex> players = new Dictionary<Player, PlayerIndex>();

    /// <summary>
    /// Singleton implementation.
    /// </summary>
    public static ControllerManager Instance
	{
		get
		{
			// Unity's null comparison also treats a destroyed component as null, so this lookup
			// runs again once the old instance is gone.
			if (instance == null)
			{
				instance = (ControllerManager) FindObjectOfType(typeof(ControllerManager));
				
				if (instance == null)
				{
					GameObject gameObject = new GameObject();
					
					// Only an object created here is kept across scene loads; an instance found in
					// the scene is not marked.
					DontDestroyOnLoad(gameObject);
					
					instance = gameObject.AddComponent<ControllerManager>();
                    
                    gameObject.name = "(singleton) " + typeof(ControllerManager).ToString();
				}
			}
			
			return instance;
		}
	}

    private void FixedUpdate()
    {
        // Rebuilt each step so both loops below read one snapshot of every pad instead of polling
        // again.
        Dictionary<PlayerIndex, GamePadState> gamepadStates = new Dictionary<PlayerIndex, GamePadState>();

        // check which gamepads are connected
        foreach (PlayerIndex i in System.Enum.GetValues(typeof(PlayerIndex)))
        {
            gamepadStates[i] = GamePad.GetState(i);
       
            // back button quits the application
            if (gamepadStates[i].IsConnected)
            {
                if (gamepadStates[i].Buttons.Back == ButtonState.Pressed)
                {
                    Application.Quit();
                    return;
                }
            }
        }

        if (Application.loadedLevelName == "PlayerSelect")
        {
            // check release
            foreach (Player p in System.Enum.GetValues(typeof(Player)))
            {
                if (players.ContainsKey(p))
                {
                    PlayerIndex pID = players[p];

                    // gamepad disconnected or B pressed?
                    if (!gamepadStates[pID].IsConnected || gamepadStates[pID].Buttons.B == ButtonState.Pressed)
                    {
                        // unset
                        UnityEngine.Debug.Log(string.Format("{0} disconnected/cancelled from pad index {1}; all mappings lost.", p.ToString(), players[p].ToString()));
                        // Clearing drops every player, not just this one, so the loop stops
                        // because nothing is left to release.
                        players.Clear();
                        break;
                    }
                }
            }
        
            // check joining
            foreach (Player p in System.Enum.GetValues(typeof(Player)))
            {
                if (!players.ContainsKey(p))
                {
                    // player not joined
                    foreach (PlayerIndex pID in System.Enum.GetValues(typeof(PlayerIndex)))
                    {
                        // A pad claimed by an earlier Player in this same step already counts as
                        // used, so one A press joins only the first unjoined Player.
                        if (!players.ContainsValue(pID))
                        {
                            // pad slot not used
                            if (gamepadStates[pID].IsConnected)
                            {
                                if (gamepadStates[pID].Buttons.A == ButtonState.Pressed)
                                {
                                    UnityEngine.Debug.Log(string.Format("{0} selected pad index {1}.", p.ToString(), pID.ToString()));
                                    players[p] = pID;
                                    // Stops scanning once this player has a pad, so another pad
                                    // pressing A goes to the next unjoined Player in enum order.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Refreshed every step in every scene, and LevelStarter compares it against its minimum.
        CountPlayersReserved = players.Count;
    }

    public bool HasPlayerJoined(Player player)
    {
        return players.ContainsKey(player);
    }

    public PlayerIndex GetPlayerIndex(Player player)
    {
        // The dictionary indexer throws KeyNotFoundException for a player that has not joined.
        return players[player];
    }

    public int CountPlayersReserved { get; private set; }
}
