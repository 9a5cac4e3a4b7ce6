// Stand-in for iTween (Bob Berkebile's tween library): static ScaleTo/MoveTo/RotateTo/ValueTo add one iTween component per
// tween to the target; it runs on the engine's frame clock (Time.deltaTime) and sends its callbacks with SendMessage.
// Differences from iTween: every tween is linear ("easetype" is accepted and ignored), "looptype" is ignored, "islocal"
// defaults to true (the game tweens local positions), and RotateTo only runs its time and callbacks (the engine
// stand-in has no rotation).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private string _Type;   // "scale", "move", "rotate" or "value"
    private Hashtable _Args;
    private float _Elapsed;
    private bool _Started;
    private bool _Done;
    private Vector3 _From;
    private Vector3 _To;
    private float _FromValue;
    private float _ToValue;
    private bool _IntValue;

    #region static API
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    /// <summary>Keys: "scale" (Vector3) or "x"/"y"/"z", "time", "delay", "oncomplete"...</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, "scale", args);
    }

    /// <summary>Keys: "position" (Vector3) or "x"/"y"/"z", "islocal", "time", "delay", "oncomplete"...</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, "move", args);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, "rotate", args);
    }

    /// <summary>Keys: "from", "to" (float, or int: then "onupdate" gets an int), "onupdate", "time", "delay", "oncomplete"...</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, "value", args);
    }

    /// <summary>Stops the target's tweens of that "name" without completing them.</summary>
    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (!tween._Done && tween._Args["name"] as string == name)
            {
                tween.Stop();
            }
        }
    }

    private static void Launch(GameObject target, string type, Hashtable args)
    {
        if (type != "value")
        {
            // as iTween's conflict check: a new tween replaces a running one of the same kind on the object
            foreach (iTween running in target.GetComponents<iTween>())
            {
                if (!running._Done && running._Type == type)
                {
                    running.Stop();
                }
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween._Type = type;
        tween._Args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
    }
    #endregion

    private void Update()
    {
        if (_Done)
        {
            return;
        }
        _Elapsed += Time.deltaTime;
        float delay = Arg("delay", 0f);
        if (_Elapsed < delay)
        {
            return;
        }
        if (!_Started)
        {
            _Started = true;
            Begin();
        }
        float time = Arg("time", 1f);
        float t = time > 0f ? Math.Min(1f, (_Elapsed - delay) / time) : 1f;
        Vector3 v = new Vector3(_From.x + (_To.x - _From.x) * t, _From.y + (_To.y - _From.y) * t, _From.z + (_To.z - _From.z) * t);
        object value = _Args["onupdateparams"];
        switch (_Type)
        {
            case "scale":
                transform.localScale = v;
                break;
            case "move":
                if (IsLocal)
                {
                    transform.localPosition = v;
                }
                else
                {
                    transform.position = v;
                }
                break;
            case "value":
                float f = _FromValue + (_ToValue - _FromValue) * t;
                value = _IntValue ? (object)(int)Math.Round(f) : f;
                break;
        }
        Send("onupdate", "onupdatetarget", value);
        if (t >= 1f)
        {
            _Done = true;
            Send("oncomplete", "oncompletetarget", _Args["oncompleteparams"]);
            Destroy(this);
        }
    }

    // start and end values, taken when the delay is over
    private void Begin()
    {
        switch (_Type)
        {
            case "scale":
                _From = transform.localScale;
                _To = Target("scale");
                break;
            case "move":
                _From = IsLocal ? transform.localPosition : transform.position;
                _To = Target("position");
                break;
            case "value":
                _FromValue = Convert.ToSingle(_Args["from"]);
                _ToValue = Convert.ToSingle(_Args["to"]);
                _IntValue = _Args["from"] is int && _Args["to"] is int;
                break;
        }
    }

    private bool IsLocal
    {
        get { return _Args["islocal"] == null || (bool)_Args["islocal"]; }
    }

    // the Vector3 under the key, else the start value with "x"/"y"/"z" replaced
    private Vector3 Target(string key)
    {
        if (_Args[key] is Vector3)
        {
            return (Vector3)_Args[key];
        }
        return new Vector3(Arg("x", _From.x), Arg("y", _From.y), Arg("z", _From.z));
    }

    private float Arg(string key, float otherwise)
    {
        object value = _Args[key];
        return value == null ? otherwise : Convert.ToSingle(value);
    }

    private void Send(string key, string targetKey, object arg)
    {
        string method = _Args[key] as string;
        if (method == null)
        {
            return;
        }
        GameObject target = _Args[targetKey] as GameObject ?? gameObject;
        if (arg == null)
        {
            target.SendMessage(method);
        }
        else
        {
            target.SendMessage(method, arg);
        }
    }

    private void Stop()
    {
        _Done = true;
        Destroy(this);
    }
}
