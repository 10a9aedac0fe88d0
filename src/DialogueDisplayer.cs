/*
 * Types a string into a UI Text one character at a time, adding pauses after punctuation, periodic
 * blip sounds and soft line wrapping. It is not a component, so a MonoBehaviour owner must start
 * DisplayDialogue as a coroutine and poll finished to learn when the line is fully shown. Setup
 * and Finish show and hide the box object only when the remove flag was passed to the constructor.
 * The setters change pacing, sound and wrapping for later calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogueDisplayer
{
    public GameObject dBoxObj;
    public Text dialogueBox;
    [HideInInspector]
    public bool finished = false;
    private string empty = "";
    private bool remove = false;
    private float speed = 0.0175f;
    private int soundSkip = 3;
    private AudioSource sound;
    private bool doNotClear = false;
    private int maxCharsPerLine = 36;
    bool skipPause = false;

    public DialogueDisplayer(GameObject dboxObj, Text dboxTextObj, bool removeBoxWhenDone, AudioSource soundSource)
    {
        dBoxObj = dboxObj;
        dialogueBox = dboxTextObj;
        remove = removeBoxWhenDone;
        sound = soundSource;
    }
    public DialogueDisplayer(GameObject dboxObj, Text dboxTextObj, bool removeBoxWhenDone)
    {
        dBoxObj = dboxObj;
        dialogueBox = dboxTextObj;
        remove = removeBoxWhenDone;
        sound = null;
    }

    public void Setup()
    {
        finished = false;
        if(remove){
            dBoxObj.SetActive(true);
        }
    }

    public void Finish()
    {
        dialogueBox.text = empty;
        if(remove)
        {
            dBoxObj.SetActive(false);
        }
        finished = false;
    }

    public IEnumerator DisplayDialogue(string text, string name="#")
    {
        finished = false;
        if(!doNotClear)
            dialogueBox.text = "";
        char[] strArr = text.ToCharArray();
        int sCount = 0;
        int charCount = 0;
        int i = 0;

        // name is used only for its length, which seeds the first line's count. With the default
        // "#" the count starts at 1, so a space at the 35th character or later breaks the line.
        // Later lines need 36 characters, since the count resets to 0.
        charCount += name.Length;
        foreach(char c in strArr){
            dialogueBox.text += c.ToString();
            if(!skipPause){
                if(c == '.' || c == '!' || c == '?'){
                    // The first test also keeps strArr[i+1] in range. No sentence pause is made at
                    // the last character or before a closing quote or bracket.
                    if(i != strArr.Length - 1 && strArr[i+1] != '"' && strArr[i+1] != ']'){
                        yield return new WaitForSeconds(0.33f);
                    }
                }
                else if(c == ',' || c == ';' || c == ':'){
                    yield return new WaitForSeconds(0.2f);
                }
            }
            
            i++;
            sCount--;
            charCount++;
            if(sound != null){
                // sCount starts at 0, so the first character plays the sound and then every
                // soundSkip-th one follows: characters 1, 4 and 7 with the default 3. A period
                // postpones the sound to the next character that is not a period.
                if(sCount <= 0 && c != '.'){
                    sound.Play();
                    sCount = soundSkip;
                }
            }
            if(charCount >= maxCharsPerLine && c == ' '){
                dialogueBox.text += "\n";
                charCount = 0;
            }
            yield return new WaitForSeconds(speed);
        }

        finished = true;
        // skipPauses therefore covers only the line that is running or the next one started.
        skipPause = false;
        yield return null;
    }
    public void SetSpeed(float s){
        speed = s;
    }
    public void SetSoundSource(AudioSource soundSource){
        sound = soundSource;
    }
    public void SetSound(AudioClip s){
        sound.clip = s;
    }
    public void SetSoundSkip(int s){
        soundSkip = s;
    }
    public void SetMaxCharsPerLine(int m){
        maxCharsPerLine = m;
    }
    public void skipPauses(){
        skipPause = true;
    }
    public void DoNotClear(){
        doNotClear = true;
    }
    public void EnableClearing(){
        doNotClear = false;
    }
}
