// Stand-in for the iTween tween library. FloatUpdate and MoveUpdate ease a value or an object part
// of the way to a target each frame; a punch swings the object's scale or rotation, a shake jumps its
// position about, both fading out over the seconds given, then put it back.
using UnityEngine;

public class iTween : MonoBehaviour
{
    enum Kind { Scale, Rotation, Position }

    Kind kind;
    Vector3 rest;
    Vector3 amount;
    float seconds;
    float elapsed = -1f;

    public static float FloatUpdate(float currentValue, float targetValue, float speed) =>
        currentValue + (targetValue - currentValue) * Mathf.Min(speed * Time.deltaTime, 1f);

    public static void MoveUpdate(GameObject target, Vector3 position, float time)
    {
        Vector3 current = target.transform.position;
        target.transform.position = current + (position - current) * Mathf.Min(time * Time.deltaTime, 1f);
    }

    public static void PunchScale(GameObject target, Vector3 amount, float time) => Begin(target, Kind.Scale, amount, time);

    public static void PunchRotation(GameObject target, Vector3 amount, float time) => Begin(target, Kind.Rotation, amount, time);

    public static void ShakePosition(GameObject target, Vector3 amount, float time) => Begin(target, Kind.Position, amount, time);

    static void Begin(GameObject target, Kind kind, Vector3 amount, float time)
    {
        iTween tween = System.Array.Find(target.GetComponents<iTween>(), t => t.kind == kind);
        if (tween == null)
        {
            tween = target.AddComponent<iTween>();
            tween.kind = kind;
        }
        // A tween started again keeps the value it will put back.
        if (tween.elapsed < 0f)
        {
            tween.rest = tween.Get();
        }
        tween.amount = amount;
        tween.seconds = time;
        tween.elapsed = 0f;
    }

    void Update()
    {
        if (elapsed < 0f)
        {
            return;
        }
        elapsed += Time.deltaTime;
        float left = 1f - elapsed / seconds;
        if (left <= 0f)
        {
            Set(rest);
            elapsed = -1f;
            return;
        }
        float swing = kind == Kind.Position ? Random.Range(-1f, 1f) : Mathf.Sin(elapsed / seconds * 6f * Mathf.PI);
        Set(rest + amount * (swing * left));
    }

    Vector3 Get()
    {
        switch (kind)
        {
            case Kind.Scale: return transform.localScale;
            case Kind.Rotation: return new Vector3(0, 0, transform.rotation.angleZ);
            default: return transform.position;
        }
    }

    void Set(Vector3 value)
    {
        switch (kind)
        {
            case Kind.Scale: transform.localScale = value; break;
            case Kind.Rotation: transform.rotation = Quaternion.AboutZ(value.z); break;
            default: transform.position = value; break;
        }
    }
}
