/*
 * Queues spoken story lines and plays them one after another. A dialog resource holds a chunk
 * count, and each chunk "name-i" has its own text and audio clip. Update starts the next chunk
 * whenever the audio source is idle, word-wraps its text into the text mesh, and clears the text
 * once the queue is empty. Each time the combined playing-or-queued state flips, the global
 * GameStory is told the story progressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

public class StroyDialogBehaviour : MonoBehaviour {

    public TextMesh m_TextBox;

    private Queue<String> m_ThigsToSay = new Queue<String>();
    public SoundEffectsBehaviour m_SoundEffects;
    private AudioSource m_AudioSource;
    private bool m_LastStateIsPlaying;

    void Start () {
        m_AudioSource = GetComponent<AudioSource>();
    }

    public void enqueDialog (String dialogName) {
        string totalChunks = Resources.Load<TextAsset>(dialogName).text;
        // The resource text must parse as an integer, or int.Parse throws. "3" queues name-0,
        // name-1 and name-2.
        int numberOfChunks = int.Parse(totalChunks);
        for (int i = 0; i < numberOfChunks; i++)
        {
            m_ThigsToSay.Enqueue(dialogName + "-" + i);
        }
    }
    private void playDialog (string dialogName) {

        AudioClip someSpeech = Resources.Load<AudioClip>(dialogName);
        TextAsset textAsset = Resources.Load<TextAsset>(dialogName);
        string textToPlay = textAsset.text;
        if (textToPlay == string.Empty)
        {
            Debug.LogError("Overriding Text resource bug");
            textToPlay = Encoding.UTF8.GetString(textAsset.bytes);

        }
        string[] segments = textToPlay.Split(' ');
        string formattedString = string.Empty;
        int currentLineCharCount = 0;
        foreach (string snippet in segments)
        {
            // Wraps at 25 characters, counting one space per word. With words of 10, 10 and 4
            // letters, the count reaches 11 and then 22, and 22 + 4 = 26 starts a new line.
            if (currentLineCharCount + snippet.Length > 25)
            {
                currentLineCharCount = 0;
                formattedString += "\n";
            } else if (currentLineCharCount > 0)
            {
                formattedString += " ";
            }
            currentLineCharCount += snippet.Length + 1;
            formattedString += snippet;
        }
        m_TextBox.text = formattedString;
        m_AudioSource.PlayOneShot(someSpeech);
    }

    internal void triggerChatter(string dialogName)
    {
        // Only a dialog whose resource exists interrupts the current chatter; unknown names leave
        // it running.
        if (Resources.Load<TextAsset>(dialogName))
        {
            stopTalking();
            enqueDialog(dialogName);
        }

    }

    internal void stopTalking()
    {
        m_ThigsToSay.Clear();
        m_AudioSource.Stop();
    }

    void Update () {

        if (!m_AudioSource.isPlaying)
        {
            if (m_ThigsToSay.Count > 0)
            {
                String nextThingToSay = m_ThigsToSay.Dequeue();
                playDialog (nextThingToSay);
            } else
            {
                m_TextBox.text = string.Empty;
            }
        }
        // Queued chunks count as playing, so the gaps between chunks don't flip the state. The
        // notification fires when a whole dialog starts and when it ends.
        bool newState = isPlaying();
        if (m_LastStateIsPlaying != newState)
        {
            GameStory.getGlobalInstance().onStoryProgress();
        }
        m_LastStateIsPlaying = newState;
    }

    internal bool isPlaying()
    {
        // The same combined state Update uses for its start and end notifications.
        return m_AudioSource.isPlaying || m_ThigsToSay.Count > 0;
    }
}
