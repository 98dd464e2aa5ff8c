/*
 * Runs the game's question-and-answer loop. It loads the question pools, shows a question with its
 * answer buttons, applies the chosen answer's values to the player, shows the result and any
 * triggered event, and moves to the game-over screen when the game ends. Questions are grouped in
 * one list per age bracket, and a shuffled working copy is saved to GameSession.data so a
 * continued game resumes the same order. The isGameover preference carries the end state: it is
 * set after each answer or event and checked by StartGame at the next round. Control moves through
 * iTween callbacks and the panels' close events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System;
using Macros;
using Newtonsoft.Json;

public class M2dGameplay : UIViewController, UIViewControllerAnimation
{
    #region fields

    [SerializeField] GameObject scaledObjects;
    [SerializeField] tk2dUIItem btn_play;
    [SerializeField] GameObject questionFrame;
    [SerializeField] M2dTopPanel m_topPanel;
    [SerializeField] M2dAnswerButton[] m_answers;
    [SerializeField] M2dQuestion m_question;
    [SerializeField] M2dEvent m_Event;
    [SerializeField] M2dResult m_result;
    [SerializeField] M2dGameOver m_gameOver;

    [SerializeField] M2dBackground backcontrol;
    /// <summary>
    /// One list of questions per age bracket, as parsed from questions.json; the bracket is picked
    /// with GameChecker.QuestionsArrayIndex.
    /// </summary>
    List<Question>[] questions;
    /// <summary>
    /// Shuffled working copy of questions, used up from the front; null means it must be restored
    /// from the saved session or rebuilt.
    /// </summary>
    List<Question>[] localQuestion;

    // runtime
    List<Question> questionsExec = new List<Question>();
    /// <summary>
    /// True once an event panel has been shown in the current round, so at most one event appears
    /// between two questions.
    /// </summary>
    bool eventFrame = false;
    bool _isContinue;
    /// <summary>
    /// Setting this resets the round: it relabels the play button, clears localQuestion so
    /// GetOrRemoveQuestion reloads it, and unlocks the top panel.
    /// </summary>
    public bool isContinue {
        set {
            _isContinue = value;
            if (btn_play != null)
            {
                tk2dBaseSprite spr = btn_play.GetComponentInChildren<tk2dBaseSprite>();
                spr.SetSprite(value == true ? "btn_play" : "btn_play_start");
                tk2dTextMesh text = btn_play.GetComponentInChildren<tk2dTextMesh>();
                text.text = value == true ? "Play" : "Start";
            }
            // A stored game over survives only when continuing: a stored true with value false
            // gives false, with value true it stays true.
            PlayerPrefsX.SetBool("isGameover", PlayerPrefsX.GetBool("isGameover", false) && _isContinue);
            questionsExec.Clear();
            localQuestion = null;
            m_topPanel.interactable = true;
            eventFrame = false;
        }
        get {
            return _isContinue;
        }
    }
    #endregion

    void OnEnable()
    {
        m_result.On3ColumnStart += m_topPanel.StartAnimation;
        m_result.On3ColumnCompete += ResultAnimComplete;
        ParseController.Instance.OnQuestionsRetrieve += OnQuestionsRetrieve;
        btn_play.OnClick += ShowQuestion;
        foreach (var item in m_answers)
        {
            item.OnClick += OnChooseAnswer;
        }
    }
    /// <summary>
    /// The first load happens at the end of the first frame; later loads come through the
    /// OnQuestionsRetrieve event.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        OnQuestionsRetrieve();
    }
    void OnDisable()
    {
        // Unsubscribes only when Instance_NoCreate reports an existing controller.
        if (ParseController.Instance_NoCreate != null)
        {
            ParseController.Instance.OnQuestionsRetrieve -= OnQuestionsRetrieve;
        }
        btn_play.OnClick -= ShowQuestion;
        foreach (var item in m_answers)
        {
            item.OnClick -= OnChooseAnswer;
        }
        m_result.On3ColumnStart -= m_topPanel.StartAnimation;
        m_result.On3ColumnCompete -= ResultAnimComplete;
    }

    /// <summary>
    /// The path argument is ignored and replaced. A saved questions.json wins over the bundled
    /// Resources asset of the same base name. A parse failure is only logged and leaves the
    /// previous questions in place.
    /// </summary>
    void OnQuestionsRetrieve(string path = "")
    {
        string saveText = string.Empty;
        string fileName = "questions.json";
        path = Defines.GetFilePathWithName(fileName);
        if (!File.Exists(path))
        {
            saveText = Resources.Load<TextAsset>(Path.GetFileNameWithoutExtension(fileName)).text;
        }
        else
        {
            saveText = File.ReadAllText(path, Encoding.UTF8);
        }
        try {
            questions = JsonConvert.DeserializeObject<List<Question>[]>(saveText);
            questionsExec.Clear();
        } catch(Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    void ShowQuestion()
    {
        btn_play.gameObject.SetActive(false);
        
        m_result.gameObject.SetActive(false);
        questionFrame.gameObject.SetActive(true);
        // The frame clip is played in reverse, starting from its end.
        animation["2dGamePlayFrame"].speed = -1;
        animation["2dGamePlayFrame"].time = animation["2dGamePlayFrame"].length;
        animation.Play("2dGamePlayFrame");
        StartGame();
    }

    void StartGame()
    {
        // Does nothing until both the question pools and a player exist.
        if (questions == null || Player.Instance == null) return;

        // A game over flagged in the last round is handled here, at the start of the next one. It
        // shows the game-over view, sends the result, destroys the player and clears the flag.
        if (PlayerPrefsX.GetBool("isGameover", false))
        {
            localQuestion = null; // for reloading questions in root menu
            m_gameOver.UpdateValues(Player.Instance);
            UINavigationController.Instance.PushViewController(m_gameOver, true);
            ParseController.Instance.SendResult(Player.Instance);
            Player.Instance.Destroy();
            PlayerPrefsX.SetBool("isGameover", false);
            UIAudioManager.Instance.PlayGameover();
            return;
        }
        // Scales are reset because the answer and event animations leave these objects shrunk to
        // zero.
        scaledObjects.transform.localScale = Vector3.one;
        m_question.transform.localScale = Vector3.one;
        m_question.gameObject.SetActive(true);
        m_Event.gameObject.SetActive(false);

        foreach (var item in m_answers)
        {
            item.gameObject.SetActive(true);
        }
        // Takes the front question without removing it; it is removed only when an answer is
        // chosen.
        var currentQuestion = GetOrRemoveQuestion(false);
        questionsExec.Add(currentQuestion);
        var answers = currentQuestion.answers;
        m_question.Text = currentQuestion.Text;
        // Each question must have at least as many answers as there are buttons.
        for (int i = 0;i < m_answers.Length; i++)
        {
            m_answers[i].answer = answers[i];
        }
    }

    /// <summary>
    /// Returns the front question of the pool for the player's age bracket, building, refilling or
    /// advancing that pool as needed and saving it after each change. The bracket index is clamped
    /// into range, e.g. index 7 with 5 pools becomes 4.
    /// </summary>
    Question GetOrRemoveQuestion(bool remove = false)
    {
        int index = GameChecker.Instance.QuestionsArrayIndex(Player.Instance.value.Age);
        index = Mathf.Clamp(index, 0, questions.Length - 1);
        // When continuing, the pool is first restored from the saved session; if that gives null,
        // a fresh pool is built below.
        if (localQuestion == null && isContinue)
        {
            SaveOrGetGameSession(true);
        }
        // Fresh pool: each bracket is copied from the loaded questions and shuffled, and the
        // longest question text is found and logged.
        if (localQuestion == null)
        {
            localQuestion = new List<Question>[questions.Length];
            for (int i = 0; i < questions.Length; i++) localQuestion[i] = new List<Question>(questions[i]);
            Question maxString = null;
            int count = 0;
            foreach (var item in localQuestion)
            {
                item.Shuffle();
                foreach (var quest in item)
                {
                    if (count < quest.Text.Length)
                    {
                        count = quest.Text.Length;
                        maxString = quest;
                    }
                }
            }
            Debug.Log(maxString.Text);
            Debug.Log(count);
            SaveOrGetGameSession(false);
        }
        else if (!localQuestion[index].Any())
        {
            // An emptied bracket is refilled from its source list and reshuffled, so its questions
            // repeat only after all of them have been used.
            localQuestion[index].Clear();
            localQuestion[index].AddRange(questions[index]);
            localQuestion[index].Shuffle();
            SaveOrGetGameSession(false);
        }
        else if (remove)
        {
            // Removing moves on to the next question. The return value is then the new front, or
            // null if the bracket just emptied; it is refilled on the next call.
            localQuestion[index].RemoveAt(0);
            SaveOrGetGameSession(false);
        }
        return localQuestion[index].FirstOrDefault();
    }

    /// <summary>
    /// get=true replaces localQuestion with the contents of GameSession.data; otherwise
    /// localQuestion is written to that file.
    /// </summary>
    void SaveOrGetGameSession(bool get = false)
    {
        if (get)
        {
            localQuestion = EasySerializer.DeserializeObjectFromFile<List<Question>[]>(Defines.GetFilePathWithName("GameSession.data"));
        }
        else
        {
            EasySerializer.SerializeObjectToFile(localQuestion, Defines.GetFilePathWithName("GameSession.data"));
        }
    }
    /// <summary>
    /// Applies a chosen answer. It removes the current question, shows the answer's comment as the
    /// question text, adds a copy of the answer's values to the player, saves, and records whether
    /// the game is now over. Two scale tweens swap the answer buttons for the result panel, and
    /// OnResultVisible runs when the regrow completes.
    /// </summary>
    void OnChooseAnswer(Answer item)
    {
        if (item == null) return;
        GetOrRemoveQuestion(true);
        m_question.Text = item.Comment;
        // Cloned so the values passed to GameChecker and added to the player are a separate object
        // from the answer's.
        Values val = item.value.Clone();
        GameChecker.Instance.UpdateValues(Player.Instance, val);
        iTween.ScaleTo(scaledObjects, iTween.Hash(
            "scale", Vector3.zero,
            "time", 0.5f));
        // Starts after the 0.5 s shrink; its onstart swaps the panels while the objects are at
        // zero scale.
        iTween.ScaleTo(scaledObjects, iTween.Hash(
            "scale", Vector3.one,
            "time", 0.5f,
            "delay", 0.5f,
            "oncompletetarget", gameObject,
            "onstart", new Action<object>((object arg) =>{
                for (int i = 0; i < m_answers.Length; i++)
                {
                    m_answers[i].gameObject.SetActive(false);
                }
                m_result.gameObject.SetActive(true);
                m_result.OnResultClose += ResultDidClose;
            }),
            "oncomplete", "OnResultVisible"));
        
        m_result.SetValues(Player.Instance.value, val);
        // The values before the addition are kept for the top panel's before/after display.
        Values beforeVal = Player.Instance.value;
        Player.Instance.value += val;
        GameChecker.Instance.UpdateValues(Player.Instance, null);
        m_topPanel.SetValues(beforeVal, Player.Instance.value);
        Player.Instance.Save();
        bool isGameover = GameChecker.Instance.IsGameOver(Player.Instance.value);
        // The cause recorded after an answer is always Age; only an event in ResultDidClose
        // records Suicide.
        PlayerPrefs.SetString("GameOverType", "Age");
        PlayerPrefsX.SetBool("isGameover", isGameover);
        // The top panel stays locked until the result animation finishes in ResultAnimComplete.
        m_topPanel.interactable = false;
    }

    /// <summary>
    /// Runs when the event panel's OK is pressed. If the event ended the game, StartGame goes
    /// straight to the game-over screen. Otherwise the event panel shrinks and the result panel
    /// reappears with the event's value changes.
    /// </summary>
    void EventDidClosed()
    {
    
        m_Event.OnClose -= EventDidClosed;
        bool isGameover = PlayerPrefsX.GetBool("isGameover", false);
        if (isGameover)
        {
            StartGame();
            return;
        }
        m_topPanel.interactable = false;
        iTween.ScaleTo(m_Event.gameObject, iTween.Hash(
            "scale", Vector3.zero,
            "time", 0.5f));
        iTween.ScaleTo(m_question.gameObject, iTween.Hash(
            "scale", Vector3.one,
            "time", 0.5f,
            "delay", 0.5f));
        iTween.ScaleTo(scaledObjects, iTween.Hash(
            "scale", Vector3.one,
            "time", 0.5f,
            "delay", 0.5f,
            "onstart", new Action<object>((object val)=>{
                for (int i = 0; i < m_answers.Length; i++)
                {
                    m_answers[i].gameObject.SetActive(false);
                }
                m_Event.gameObject.SetActive(false);
                m_result.gameObject.SetActive(true);
                m_result.OnResultClose += ResultDidClose;
            }),
            "oncompletetarget", gameObject,
            "oncomplete", "OnResultVisible"));
    }
    /// <summary>
    /// After the result panel closes, checks for an event. An event shows only if none was shown
    /// this round and the game is not over. Its values are applied like an answer's: a suicide
    /// event ends the game with cause Suicide, otherwise the age check decides. With no event, the
    /// next question starts as the objects regrow.
    /// </summary>
    void ResultDidClose()
    {
        m_result.OnResultClose -= ResultDidClose;
        iTween.Stop(scaledObjects);
        iTween.ScaleTo(scaledObjects, Vector3.zero, 0.5f);

        bool isGameover = PlayerPrefsX.GetBool("isGameover", false);
        GameEvent _event = GameChecker.Instance.CheckEvent(Player.Instance);
        if (_event != null && !eventFrame && !isGameover)
        {
            eventFrame = true;
            Values val = _event.value;
            m_Event.gameObject.SetActive(true);
            m_Event.sexIsMale = Player.Instance.sexIsMale;
            m_Event.gEvent = _event;
            m_Event.OnClose += EventDidClosed;
            m_Event.transform.localScale = Vector3.zero;
            UIAudioManager.Instance.Play(_event.typeEvent);
            iTween.ScaleTo(m_question.gameObject, iTween.Hash(
                "scale", Vector3.zero,
                "time", 0.5f));
            iTween.ScaleTo(m_Event.gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", 0.5f,
                "delay", 0.5f));
            m_result.SetValues(Player.Instance.value, val);
            Values beforeVal = Player.Instance.value;
            Player.Instance.value += val;
            // The assignment sits inside the condition: isGameover becomes whether the event is a
            // suicide.
            if (isGameover = (_event.typeEvent == GameEvent.Type.Suicide))
            {
                PlayerPrefs.SetString("GameOverType", "Suicide");
                // For a suicide this is always false, which locks the top panel.
                m_topPanel.interactable = !isGameover;
            } else
            {
                isGameover = GameChecker.Instance.IsGameOver(Player.Instance.value);
                PlayerPrefs.SetString("GameOverType", "Age");
            }
            PlayerPrefsX.SetBool("isGameover", isGameover);
            GameChecker.Instance.UpdateValues(Player.Instance, null);
            m_topPanel.SetValues(beforeVal, Player.Instance.value);
            Player.Instance.Save();
        } else
        {
            // Trace: answer, result, event, result again; the second close finds eventFrame true,
            // lands here, clears it and starts the next question.
            eventFrame = false;
            iTween.ScaleTo(scaledObjects, iTween.Hash(
            "scale", Vector3.one,
            "time", 0.5f,
            "delay", 0.5f,
            "onstart", new Action<object>((object val) =>{
                m_result.gameObject.SetActive(false);
                StartGame();
            })));
        }
    }
    /// <summary>
    /// iTween calls this by name on this object once the result panel has grown back. The
    /// background refreshes because the player's age bracket may have changed.
    /// </summary>
    void OnResultVisible()
    {
        UIAudioManager.Instance.PlayResult();
        m_result.UpdateTable();
        UpdateBack();
    }

    /// <summary>
    /// Unlocks the top panel after the result columns finish animating, unless the game is over.
    /// </summary>
    void ResultAnimComplete()
    {
        if (!PlayerPrefsX.GetBool("isGameover", false))
        {
            m_topPanel.interactable = true;
        }
    }

    /// <summary>
    /// The background index uses the same age bracket as the question pools.
    /// </summary>
    void UpdateBack()
    {
        int val = 0;
        if (Player.Instance != null)
        {
            val = GameChecker.Instance.QuestionsArrayIndex(Player.Instance.value.Age);
            backcontrol.UpdateSprite(val);
        }
    }

    public void PlayNavigationAnimation(UINavigationController.NavigationType type)
    {
        animation["2dGamePlay"].speed = type == UINavigationController.NavigationType.Push ? 1 : -1;
        animation["2dGamePlay"].time = type == UINavigationController.NavigationType.Push ? 0 : animation["2dGamePlay"].length;
        animation.Play("2dGamePlay");
    }
    /// <summary>
    /// Each time the view appears, the play button is shown and the question frame hidden, so Play
    /// must be pressed to start a round.
    /// </summary>
    public override void viewWillAppear (bool animated)
    {
        base.viewWillAppear (animated);
        btn_play.gameObject.SetActive(true);
        questionFrame.gameObject.SetActive(false);
        m_topPanel.UpdateLabel(Player.Instance);
        UpdateBack();
        m_question.isMale = Player.Instance.sexIsMale;
    }
}
