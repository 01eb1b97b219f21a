/*
 * Each frame, copies GameController state onto the loading room UI. Progress bars follow
 * GenerationPercentage, start buttons appear only once CharacterReadyTransported is true, and
 * floor labels show the score controller's Floor. StartGame, meant for the start buttons, asks the
 * GameController to transport the character.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingRoomController : MonoBehaviour
{
    public ProgressBar[] ProgressBarImages;
    public Button[] StartButtons;
    public Text[] FloorNumber;
    public GameController GameCtrl;
    public PerangkakScoreController ScoreCtrl;

    void Start()
    {
    }

    void Update()
    {
        for (int i = 0; i < ProgressBarImages.Length; i++)
        {
            // Scales 0–100 down to 0–1, so 45 becomes 0.45.
            ProgressBarImages[i].Percentage = Blackboard.Instance.MazeGameController.GenerationPercentage / 100;
        }

        for (int i = 0; i < StartButtons.Length; i++)
        {
            if (GameCtrl.CharacterReadyTransported)
            {
                StartButtons[i].gameObject.SetActive(true);
            }
            else
            {
                StartButtons[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < FloorNumber.Length; i++)
        {
            FloorNumber[i].text = ScoreCtrl.Floor.Value.ToString();
        }
    }

    /// <summary>
    /// Prompt to start the game, sets the character at the proper place
    /// </summary>
    public void StartGame()
    {
        GameCtrl.SetCharacterAtGameStart();
    }
}
