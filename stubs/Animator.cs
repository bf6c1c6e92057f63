// Stand-in for Unity's Animator. The controller asset is not in the repository: the host gives each
// Animator its clips' root velocity as a function of the parameters, and the messages that the clips'
// animation events send after a trigger. Not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Experimental.Director
{
    public enum DirectorUpdateMode { GameTime, Manual }
}

namespace UnityEngine
{
    using UnityEngine.Experimental.Director;

    public enum HumanBodyBones { RightHand }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        internal bool stopped, manual;

        /// <summary>Host's part: the root velocity of the playing clip, in local space (null: none).</summary>
        public Func<Animator, Vector3> rootVelocity;
        /// <summary>Host's part: trigger name to the message that its clip's animation event sends.</summary>
        public readonly Dictionary<string, string> events = new Dictionary<string, string>();

        public bool applyRootMotion { get; set; }
        public Vector3 deltaPosition { get; private set; }
        public Quaternion deltaRotation => Quaternion.identity;

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) { triggers.Add(name); bools[name] = true; }
        public void ResetTrigger(string name) => bools[name] = false;

        /// <summary>No longer updated by the frame loop.</summary>
        public void Stop() => stopped = true;
        public void SetTimeUpdateMode(DirectorUpdateMode mode) => manual = mode == DirectorUpdateMode.Manual;

        public Transform GetBoneTransform(HumanBodyBones bone) =>
            gameObject.Tree(false).FirstOrDefault(g => g.name == bone.ToString())?.transform;

        /// <summary>Advances dt seconds: plays the events of the set triggers, then hands the root motion
        /// to OnAnimatorMove, or applies it when applyRootMotion is on and nothing handles it.</summary>
        public void Update(float dt)
        {
            if (!isActiveAndEnabled)
                return;
            deltaPosition = rootVelocity == null ? Vector3.zero : transform.rotation * rootVelocity(this) * dt;
            foreach (string trigger in triggers.Where(GetBool).ToArray())
                if (events.TryGetValue(trigger, out string message))
                {
                    ResetTrigger(trigger);
                    SendMessage(message);
                }
            if (gameObject.components.OfType<MonoBehaviour>().Any(m => m.enabled && Host.Method(m, "OnAnimatorMove") != null))
                SendMessage("OnAnimatorMove");
            else if (applyRootMotion)
                transform.position += deltaPosition;
        }
    }
}
