/*
 * Shows one round marker for each round the panel's player has won, reading the player from the
 * PlayerScore on the same object.
 */
using UnityEngine;

public class RoundCount : MonoBehaviour
{
    private PlayerScore m_Score;
    private RoundSprite[] m_Rounds;

    // Use this for initialization
    void Start()
    {
        m_Score = GetComponent<PlayerScore>();
        m_Rounds = GetComponentsInChildren<RoundSprite>();

        int playerRoundsWon = Roundmanager.Instance.GetWonRounds(m_Score.m_Player);

        int index = 0;
        foreach (RoundSprite round in m_Rounds)
        {
            // Markers beyond the win count are hidden, so 2 wins with 3 markers shows the first
            // two in hierarchy order.
            round.gameObject.SetActive(playerRoundsWon > index);
            index++;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
