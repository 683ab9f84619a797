/*
 * Plain data record holding one character's ID, name, paths, database names, and image and
 * typing-related strings, with no behavior.
 */
using UnityEngine;

public class CharaListDic {
    public int charaID;
    public string name;
    public string path;
    public string systemDB;
    public string resourceDB;
    public string bg;
    public string body;
    public string face;
    public string typingReady;
    public string typingMiss;
    public string typingFailed;
    public string typingGameover;
    public string typingMiss_voicestr;
}
