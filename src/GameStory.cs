/*
 * Runs the level-by-level story as a state machine over Goals and ends each finished level with an
 * end-of-level report. On level 4 an endless smash goal repeats instead. onStoryProgress advances
 * the state and is driven by ReportTargetDestroyed, startStory and the skip key. updateGoalsState
 * pushes the current goal to the pointer, the icon, the counter and the truck music. Background
 * music is also ducked while dialog plays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameStory : MonoBehaviour {

    
    StroyDialogBehaviour m_Speech;
    ScoreBehaviour m_ScoreBehaviour;
    DestructionPointerBehaviour m_TargetPointer;

    public SpriteRenderer m_TargetIcon;
    public Sprite m_SpriteOldHouse, m_SpriteCar, m_SpriteColdHouse, m_ComputerStoreSprite, m_TaxiSprite, m_IceCreamTruckSprite;

    GameStory.Goals m_CurrentGoal = GameStory.Goals.BeginLevel;
    /// <summary>
    /// Targets still to destroy for the current goal; it is zero for talking goals.
    /// </summary>
    int m_NumberOfGoalsRemaining;
    /// <summary>
    /// Cached instance found on first use. Unity's null check makes a destroyed instance be looked
    /// up again.
    /// </summary>
    static GameStory m_GameStoryInstance;
    int m_CurrentLevel = 1;
    public AudioSource m_MusicForIceCreamTruck;
    public AudioSource m_BackgroundMusic;
    string m_CurrentDialog;
    int m_CurrentChatter;
    public GameObject m_GameOverController;
    float m_OriginalMusicVolume;
    float m_TargetVolume;


    public enum Goals
    {
        DestroyingHouses, DestroyingCars, DestroyColdHouses, DestroyingTaxis, DestroyComputerStores, DestroyIceCreamTrucks, DestroyRegularBuilding, SmashEverythingAtEndOfGame, WrappingUp, BeginLevel, Talking1, Talking2
    }

    // Use this for initialization
    void Start () {
        m_Speech = FindObjectOfType<StroyDialogBehaviour>();
        m_TargetPointer = FindObjectOfType<DestructionPointerBehaviour>();
        m_ScoreBehaviour = FindObjectOfType<ScoreBehaviour>();
        // The collaborators are looked up first because generating the level can call
        // updateGoalsState, which uses the pointer and the score objects.
        FindObjectOfType<LevelGeneratorBehaviour>().GenerateLevel();
        m_OriginalMusicVolume = m_BackgroundMusic.volume;
        m_TargetVolume = m_OriginalMusicVolume;
    }

    public static GameStory getGlobalInstance()
    {
        if (!m_GameStoryInstance)
        {
            m_GameStoryInstance = FindObjectOfType<GameStory>();
        }
        return m_GameStoryInstance;
    }

    // Update is called once per frame
    void Update () {
        // Skips the current step: speech stops and the goal counts as achieved before the story
        // advances.
        if (Input.GetKeyDown("n"))
        {
            m_Speech.stopTalking();
            m_NumberOfGoalsRemaining = 0;
            onStoryProgress();
        }
        if (Input.GetKeyDown("q"))
        {
            // Makes every piece that stands on the floor schedule its own destruction.
            ExplodeOnGroundBehaviour[] objects = FindObjectsOfType<ExplodeOnGroundBehaviour>();
            foreach (ExplodeOnGroundBehaviour destroyable in objects)
            {
                destroyable.destroyFoundations();
            }
        }
        ConrtolMusicVolume();
    }

    private void ConrtolMusicVolume()
    {
        // Music drops to a tenth of its starting volume while dialog plays and returns to full
        // when the dialog ends.
        float reducedAmbientVolume = m_OriginalMusicVolume / 10f;
        if (isDoneTalking())
        {
            m_TargetVolume = m_OriginalMusicVolume;
        }
        else
        {
            m_TargetVolume = reducedAmbientVolume;
        }
        float deltaForCurrentAmbient = m_TargetVolume - m_BackgroundMusic.volume;
        // The volume moves toward the target at one unit per second of frame time, clamped between
        // the two levels, with a 0.01 dead band. Going from 0.5 down to 0.05 takes about 0.45
        // seconds.
        if (Math.Abs(deltaForCurrentAmbient) > 0.01)
        {
            float deltaVolume = Time.deltaTime * Mathf.Sign(deltaForCurrentAmbient);
            float newAmbientVolume = m_BackgroundMusic.volume + deltaVolume;
            newAmbientVolume = Mathf.Max(reducedAmbientVolume, Mathf.Min( m_OriginalMusicVolume, newAmbientVolume));
            m_BackgroundMusic.volume = newAmbientVolume;
        }
    }

    public void nextLevel()
    {
        m_CurrentLevel++;
        startStory(m_CurrentLevel);
        
    }
    public void startStory(int level)
    {
        m_CurrentLevel = level;
        m_CurrentGoal = GameStory.Goals.BeginLevel;
        m_Speech.stopTalking();
        onStoryProgress();
    }

    public void ReportTargetDestroyed(GameStory.Goals goalType)
    {
        // A destroyed target counts if it matches the current goal. Once the endless level-4 goal
        // is active and speech has finished, a target of any type counts.
        if (goalType == m_CurrentGoal ||
            endlessChatterEnabledAtEndOfGame())
        {
            if (m_NumberOfGoalsRemaining > 0)
            {
                m_NumberOfGoalsRemaining--;
                m_CurrentChatter++;
                // Chatter keys extend the last dialog name. On level 1, while destroying houses,
                // the first hit plays "level1/intro-chatter1".
                m_Speech.triggerChatter(m_CurrentDialog + "-chatter" + m_CurrentChatter);
            }
            // Progress is checked after every counted hit, but a goal step only advances once its
            // count reaches zero.
            onStoryProgress();
            updateGoalsState();
        }
    }

    bool endlessChatterEnabledAtEndOfGame()
    {
        return (m_CurrentGoal == GameStory.Goals.SmashEverythingAtEndOfGame &&
                isDoneTalking());
    }

    /// <summary>
    /// Every goal change refreshes the pointer, icon, counter and music through updateGoalsState.
    /// </summary>
    public void setCurrentGoal(GameStory.Goals goalType, int count)
    {
        m_CurrentGoal = goalType;
        m_NumberOfGoalsRemaining = count;
        updateGoalsState();
    }

    public GameStory.Goals getCurrentGoal()
    {
        return m_CurrentGoal;
    }

    bool hasGoalBeenAchieved()
    {
        return m_NumberOfGoalsRemaining <= 0;
    }

    public void onStoryProgress()
    {
        // Each level walks through BeginLevel, Talking1, a first goal of 5 targets, Talking2, a
        // second goal of 5, and then WrappingUp. A talking step advances only if speech has
        // already ended when this method is called.
        if (m_CurrentLevel == 1)
        {
            if (m_CurrentGoal == GameStory.Goals.BeginLevel)
            {
                playDialog("intro");
                setCurrentGoal(GameStory.Goals.Talking1, 0);
            }
            else if (m_CurrentGoal == GameStory.Goals.Talking1 && isDoneTalking())
            {
                setCurrentGoal(GameStory.Goals.DestroyingHouses, 5);
            }
            else if (m_CurrentGoal == GameStory.Goals.DestroyingHouses)
            {
                if (hasGoalBeenAchieved())
                {
                    playDialog("cars");
                    setCurrentGoal(GameStory.Goals.Talking2, 0);
                }
            }
            else if (m_CurrentGoal == GameStory.Goals.Talking2 && isDoneTalking())
            {
                setCurrentGoal(GameStory.Goals.DestroyingCars, 5);
            }
            else if (m_CurrentGoal == GameStory.Goals.DestroyingCars)
            {
                if (hasGoalBeenAchieved())
                {
                    // WrappingUp is set directly and the method is re-entered, so the end-of-level
                    // report runs within this same call.
                    m_CurrentGoal = GameStory.Goals.WrappingUp;
                    playDialog("end");
                    onStoryProgress();
                }
            }
            else if (m_CurrentGoal == GameStory.Goals.WrappingUp)
            {
                m_ScoreBehaviour.reportEndOfLevel();
            }

        }

        if (m_CurrentLevel == 2)
        {
            if (m_CurrentGoal == GameStory.Goals.BeginLevel)
            {
                playDialog("cold");
                setCurrentGoal(GameStory.Goals.Talking1, 0);
            }
            else if (m_CurrentGoal == GameStory.Goals.Talking1 && isDoneTalking())
            {
                setCurrentGoal(GameStory.Goals.DestroyColdHouses, 5);
            }
            else if (m_CurrentGoal == GameStory.Goals.DestroyColdHouses)
            {
                if (hasGoalBeenAchieved())
                {
                    setCurrentGoal(GameStory.Goals.Talking2, 0);
                    playDialog("computer_stores");
                }
            }
            else if (m_CurrentGoal == GameStory.Goals.Talking2 && isDoneTalking())
            {
                setCurrentGoal(GameStory.Goals.DestroyComputerStores, 5);
            }
            else if (m_CurrentGoal == GameStory.Goals.DestroyComputerStores)
            {
                if (hasGoalBeenAchieved())
                {
                    m_CurrentGoal = GameStory.Goals.WrappingUp;
                    playDialog("end");
                    onStoryProgress();
                }
            }
            else if (m_CurrentGoal == GameStory.Goals.WrappingUp)
            {
                m_ScoreBehaviour.reportEndOfLevel();
            }

        }

        if (m_CurrentLevel == 3)
        {
            if (m_CurrentGoal == GameStory.Goals.BeginLevel)
            {
                playDialog("taxis");
                setCurrentGoal(GameStory.Goals.Talking1, 0);
            }
            else if (m_CurrentGoal == GameStory.Goals.Talking1 && isDoneTalking())
            {
                setCurrentGoal(GameStory.Goals.DestroyingTaxis, 5);
            }
            else if (m_CurrentGoal == GameStory.Goals.DestroyingTaxis)
            {
                if (hasGoalBeenAchieved())
                {
                    setCurrentGoal(GameStory.Goals.Talking2, 0);
                    playDialog("icecream");
                }
            }
            else if (m_CurrentGoal == GameStory.Goals.Talking2 && isDoneTalking())
            {
                setCurrentGoal(GameStory.Goals.DestroyIceCreamTrucks, 5);
            }
            else if (m_CurrentGoal == GameStory.Goals.DestroyIceCreamTrucks)
            {
                if (hasGoalBeenAchieved())
                {
                    m_CurrentGoal = GameStory.Goals.WrappingUp;
                    playDialog("end");
                    onStoryProgress();
                }
            }
            else if (m_CurrentGoal == GameStory.Goals.WrappingUp)
            {
                m_ScoreBehaviour.reportEndOfLevel();
            }
        }


        if (m_CurrentLevel == 4)
        {
            if (m_CurrentGoal == GameStory.Goals.BeginLevel)
            {
                m_GameOverController.SetActive(true);
                playDialog("smash");
                // The final level shows the game-over controller and asks for 9 targets. Once
                // speech has ended, a target of any type counts toward them.
                setCurrentGoal(GameStory.Goals.SmashEverythingAtEndOfGame, 9);
            }
            else if (m_CurrentGoal == GameStory.Goals.SmashEverythingAtEndOfGame && hasGoalBeenAchieved())
            {
                // Reaching zero replays the dialog and resets the count to 9, so this goal never
                // ends. The re-entry then finds 9 remaining and does nothing.
                playDialog("smash");
                setCurrentGoal(GameStory.Goals.SmashEverythingAtEndOfGame, 9);
                onStoryProgress();
            }
        }
    }

    private bool isDoneTalking()
    {
        return !m_Speech.isPlaying();
    }

    private void playDialog(string dialogName)
    {
        // Dialog keys take the form "level", the level number, "/" and the name, for example
        // "level2/cold". Resetting m_CurrentChatter restarts the chatter numbering for the new
        // dialog.
        m_CurrentDialog = "level" + m_CurrentLevel + "/" + dialogName;
        m_CurrentChatter = 0;
        m_Speech.enqueDialog(m_CurrentDialog);
    }

    public void updateGoalsState()
    {
        Goals targetType = m_CurrentGoal;
        // Builds a fresh list of standing targets of the current goal type. The pointer keeps this
        // list and skips entries that fall later.
        DestructableTargetClassifier[] destructableTargets = FindObjectsOfType<DestructableTargetClassifier>();
        
        List<DestructableTargetClassifier> destructablesOfCurrentGoal = new List<DestructableTargetClassifier>();
        foreach(DestructableTargetClassifier item in destructableTargets)
        {
            if (item.m_TypeOfTarget == targetType
                && item.isStillStanding())
            {
                destructablesOfCurrentGoal.Add(item);
            }            
        }

        m_TargetPointer.pointTo(destructablesOfCurrentGoal);
        updateTargetIcon();
        m_ScoreBehaviour.reportTargetsLeft(m_NumberOfGoalsRemaining);
        // The truck music plays only while ice-cream trucks remain to be destroyed.
        m_MusicForIceCreamTruck.enabled = (m_CurrentGoal == Goals.DestroyIceCreamTrucks && m_NumberOfGoalsRemaining > 0);

    }

    private void updateTargetIcon()
    {
        // Goals without a case here, such as the talking steps, keep the previous icon; the final
        // smash goal clears it.
        if (m_CurrentGoal == Goals.DestroyColdHouses)
        {
            m_TargetIcon.sprite = m_SpriteColdHouse;
        }
        else if (m_CurrentGoal == Goals.DestroyingHouses)
        {
            m_TargetIcon.sprite = m_SpriteOldHouse;
        }
        else if (m_CurrentGoal == Goals.DestroyingCars)
        {
            m_TargetIcon.sprite = m_SpriteCar;
        }
        else if (m_CurrentGoal == Goals.DestroyIceCreamTrucks)
        {
            m_TargetIcon.sprite = m_IceCreamTruckSprite;
        }
        else if (m_CurrentGoal == Goals.DestroyingTaxis)
        {
            m_TargetIcon.sprite = m_TaxiSprite;
        }
        else if (m_CurrentGoal == Goals.DestroyComputerStores)
        {
            m_TargetIcon.sprite = m_ComputerStoreSprite;
        }
        else if (m_CurrentGoal == Goals.SmashEverythingAtEndOfGame)
        {
            m_TargetIcon.sprite = null;
        }
    }

    
}
