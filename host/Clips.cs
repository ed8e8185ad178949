// Animation clips are art and are not here; the host plays placeholder clips for the animators that
// carry events the scripts need (the countdowns, the vanishing enemy, the tiles) or that move a
// menu panel or drawer in and out, and fires their events after a placeholder length.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Clips
{
    class Playing
    {
        public int plays;
        public float elapsed;
        public int fired;
    }

    static readonly Dictionary<Animator, Playing> running = new Dictionary<Animator, Playing>();

    /// <summary>The events of the clip an animator plays: (time, action) in order.</summary>
    static (float at, Action fire)[] Events(Animator a)
    {
        GameObject go = a.gameObject;
        switch (go.name)
        {
            case "Timer after pause":
                return new (float, Action)[] { (1f, () => go.SendMessage("timerAfterPause", "1")), (2f, () => go.SendMessage("timerAfterPauseClose")) };
            case "Load anim":
                return new (float, Action)[] { (5f, () => go.SendMessage("closeLastChanceWindow")) };
        }
        Transform t = go.transform;
        switch (a.state)
        {
            case "vanishing": return new (float, Action)[] { (0.5f, () => go.SendMessage("setVisible", 0)) };
            case "appearing": return new (float, Action)[] { (0.5f, () => go.SendMessage("setVisible", 1)) };
            case "seaToMark": case "seaToLand": case "markToLand": case "landToSea": case "markToSea":
                return new (float, Action)[] { (0.3f, () => go.SendMessage("animatorOff")) };
            case "cApp": case "cApp2": return Move(t, null, null, 0f);
            case "cHid": case "cHid2": return Move(t, null, null, 1000f);
            case "settingsOpen": case "extraSettingsOpen": return Move(t, null, 0f, null);
            case "settingsClose": return Move(t, null, -190f, null);
            case "extraSettingsClose": return Move(t, null, 80f, null);
        }
        return new (float, Action)[0];
    }

    static (float, Action)[] Move(Transform t, float? x, float? y, float? z) => new (float, Action)[] { (0.5f, () =>
    {
        Vector3 p = t.localPosition;
        t.localPosition = new Vector3(x ?? p.x, y ?? p.y, z ?? p.z);
    }) };

    /// <summary>Advances every running animator by one frame; a Play or a new start restarts its clip.</summary>
    public static void Advance()
    {
        var seen = new HashSet<Animator>();
        foreach (GameObject go in Engine.Objects.ToList())
        {
            Animator a = go.GetComponent<Animator>();
            if (a == null || !a.enabled || !go.activeInHierarchy) continue;
            seen.Add(a);
            if (!running.TryGetValue(a, out Playing p) || p.plays != a.plays)
                running[a] = p = new Playing { plays = a.plays };
            bool unscaled = a.updateMode == AnimatorUpdateMode.UnscaledTime || go.GetComponent<FieldPiece>() == null;
            p.elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            var events = Events(a);
            while (p.fired < events.Length && p.elapsed >= events[p.fired].at)
                events[p.fired++].fire();
        }
        foreach (Animator gone in running.Keys.Where(k => !seen.Contains(k)).ToList()) running.Remove(gone);
    }
}
