// Replacement of the iTween tween library, written from this project's calls: linear easing only.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

// A tween is an iTween component on its target, run by the engine's frames.
public class iTween : MonoBehaviour {

	public enum EaseType { linear }
	public enum LoopType { none, loop, pingPong }

	Hashtable args;
	Func<Vector3> get;
	Action<Vector3> set;
	Func<Vector3, Vector3> goal;
	bool from, begun;
	float elapsed;
	Vector3[] points;

	public static Hashtable Hash(params object[] args){
		var hash = new Hashtable();
		for(int i = 0; i < args.Length - 1; i += 2) hash[args[i].ToString().ToLower()] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Move(target, args, false);
	public static void MoveFrom(GameObject target, Hashtable args) => Move(target, args, true);

	static void Move(GameObject target, Hashtable args, bool from){
		Transform t = target.transform;
		bool local = args["islocal"] is true;
		Func<Vector3, Vector3> to = v => Axes(args, v);
		if(args["position"] is Vector3 position) to = v => position;
		Launch(target, args, () => local ? t.localPosition : t.position, v => { if(local) t.localPosition = v; else t.position = v; }, to, from, args["path"] as Vector3[]);
	}

	public static void RotateTo(GameObject target, Hashtable args) => Rotate(target, args, v => Axes(args, v));
	public static void RotateBy(GameObject target, Hashtable args) => Rotate(target, args, v => v + Axes(args, Vector3.zero)*360);

	static void Rotate(GameObject target, Hashtable args, Func<Vector3, Vector3> to){
		Transform t = target.transform;
		bool local = args["islocal"] is true;
		Launch(target, args, () => local ? t.localEuler : t.eulerAngles, v => { if(local) t.localEuler = v; else t.eulerAngles = v; }, to, false);
	}

	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, () => target.transform.localScale, v => target.transform.localScale = v, v => Axes(args, v), false);

	public static void FadeTo(GameObject target, Hashtable args) => Fade(target, args, false);
	public static void FadeFrom(GameObject target, Hashtable args) => Fade(target, args, true);

	// "alpha" or "a" of the colour of the renderers on the object and below it.
	static void Fade(GameObject target, Hashtable args, bool from){
		var renderers = target.GetComponentsInChildren<Renderer>();
		object alpha = args["alpha"] ?? args["a"];
		Launch(target, args, () => new Vector3(renderers.Select(r => r.material.color.a).FirstOrDefault(), 0, 0), v => {
			foreach(var r in renderers) r.material.color = new Color(r.material.color.r, r.material.color.g, r.material.color.b, v.x);
		}, v => new Vector3(Convert.ToSingle(alpha), 0, 0), from);
	}

	public static void AudioTo(GameObject target, Hashtable args){
		var audio = target.GetComponent<AudioSource>();
		Launch(target, args, () => new Vector3(audio.volume, 0, 0), v => audio.volume = v.x, v => new Vector3(Convert.ToSingle(args["volume"]), 0, 0), false);
	}

	public static void Stop(GameObject target){
		foreach(var tween in target.GetComponents<iTween>()) tween.Remove();
	}

	public static void DrawPath(Transform[] path, Color color){
		for(int i = 1; i < path.Length; i++) Debug.DrawLine(path[i - 1].position, path[i].position, color);
	}

	// Axes given as "x", "y" or "z" replace those of the value; the others keep theirs.
	static Vector3 Axes(Hashtable args, Vector3 v){
		foreach(string axis in new[] { "x", "y", "z" }){
			if(!args.ContainsKey(axis)) continue;
			float f = Convert.ToSingle(args[axis]);
			if(axis == "x") v.x = f; else if(axis == "y") v.y = f; else v.z = f;
		}
		return v;
	}

	// A tween with no time and no delay is done at once.
	static void Launch(GameObject target, Hashtable args, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> to, bool from, Vector3[] path = null){
		var tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.get = get;
		tween.set = set;
		tween.goal = to;
		tween.from = from;
		tween.points = path;
		// iTween itself defaults to one second when "time" is missing, so such a tween ends at
		// once only here.
		if(tween.Number("time") <= 0 && tween.Number("delay") <= 0) tween.Update();
	}

	float Number(string key) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0;

	void Update(){
		elapsed += Time.deltaTime;
		float time = Number("time"), run = elapsed - Number("delay");
		if(run < 0) return;
		if(!begun){
			begun = true;
			Vector3 now = get();
			if(points != null) points = new[] { now }.Concat(points).ToArray();
			else if(from){ points = new[] { goal(now), now }; set(points[0]); }
			else points = new[] { now, goal(now) };
		}
		// Progress is a straight line in time; iTween, given no easetype, eases out exponentially.
		float p = time <= 0 ? 1 : run/time;
		string loop = args["looptype"]?.ToString();
		if(loop == "loop") p %= 1;
		else if(loop == "pingPong") p = 1 - Math.Abs(p % 2 - 1);
		else if(p >= 1 - 0.0001f){
			set(points[points.Length - 1]);
			Remove();
			return;
		}
		float along = p*(points.Length - 1);
		int i = Math.Min((int)along, points.Length - 2);
		set(Vector3.Lerp(points[i], points[i + 1], along - i));
	}

	void Remove(){
		destroyed = true;
		gameObject.comps.Remove(this);
	}
}
