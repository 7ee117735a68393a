// Stand-in for the 2D sprite toolkit: a sprite is only its name, picked from the names the host
// gives it, and nothing is drawn. A sprite or text that differs at the end of a frame is printed.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    int printedId;

    /// <summary>
    /// The sprite names this sprite can show; the first shows until another is set.
    /// </summary>
    public List<string> names = new List<string>();

    public Color color = new Color(1, 1, 1, 1);

    public int spriteId;

    public void SetSprite(string name) => spriteId = GetSpriteIdByName(name);

    public int GetSpriteIdByName(string name) => names.IndexOf(name);

    void LateUpdate()
    {
        if (printedId != spriteId)
        {
            printedId = spriteId;
            Engine.Print(Engine.Path(gameObject) + " shows " + names[spriteId]);
        }
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public class Clip
    {
        public string name;
        public string[] frames;
        public float fps;
        public bool loop;
    }

    Clip current;
    float time;

    /// <summary>
    /// The first is the default clip.
    /// </summary>
    public List<Clip> clips = new List<Clip>();

    public bool Playing => current != null;

    public bool IsPlaying(string name) => current != null && current.name == name;

    public void Play() => Play(clips[0].name);

    public void Play(string name)
    {
        current = clips.Find(c => c.name == name);
        time = 0f;
        ShowFrame();
    }

    void Update()
    {
        if (current != null)
        {
            time += Time.deltaTime;
            ShowFrame();
        }
    }

    void ShowFrame()
    {
        int frame = (int)(time * current.fps);
        if (frame >= current.frames.Length && !current.loop)
        {
            current = null;
            return;
        }
        GetComponent<tk2dSprite>().SetSprite(current.frames[frame % current.frames.Length]);
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    string printedText = "";

    public string text = "";

    public Color color = new Color(1, 1, 1, 1);

    void LateUpdate()
    {
        if (printedText != text)
        {
            printedText = text;
            Engine.Print(Engine.Path(gameObject) + " text \"" + text + "\"");
        }
    }
}

public class tk2dCamera : MonoBehaviour
{
    public float ZoomFactor = 1f;
}
