using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Mono's AOT tooling recognizes this attribute by its name. The Type argument is accepted but not
/// stored.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(Type type) { }
}
#region FlareLookAt
/// <summary>
/// Turns this object toward the main camera each frame, but only while its renderer is visible.
/// </summary>
public class FlareLookAt : MonoBehaviour
{
    private bool canCompute = false;
    private Transform cam = null;

    /// <summary>
    /// Unity calls this when the renderer on this GameObject becomes visible to any camera,
    /// including the editor scene view.
    /// </summary>
    void OnBecameVisible()
    {
        canCompute = true;
    }

    void Start()
    {
        // Camera.main is looked up once here. If no camera is tagged MainCamera, this throws, and
        // a camera swapped in later is not followed.
        cam = Camera.main.transform;
    }

    void Update()
    {
        // Update runs only after Start, so cam has already been set by the time this branch can
        // run.
        if (canCompute)
        {
            // LookAt points the local forward (Z) axis at the camera position.
            transform.LookAt(cam.position);
        }
    }

    void OnBecameInvisible()
    {
        canCompute = false;
    }
}

#endregion
public class Achieve
{
    // Holds all states
    Dictionary<string, State> states;
    // Holds all achievements
    Dictionary<string, Achievement> achievements;
    // the self instance
    static Achieve instance;

    // =================================================================
    // private constructor.
    private Achieve()
    {
        states = new Dictionary<string, State>();
        achievements = new Dictionary<string, Achievement>();
    }

    // =================================================================
    // Get instance of Achieve if does not exists create it
    // @ret the instance of Achieve
    public static Achieve GetInstance()
    {
        // The instance is created on first access, and every Achievement reads states through this
        // same instance.
        if (instance == null)
        {
            instance = new Achieve();
        }
        return instance;
    }

    // =================================================================
    // Define a state with the given name
    // @param[in] name The name of the state
    public void defineState(string name)
    {
        // Dictionary.Add throws ArgumentException for a name that is already defined, unlike
        // defineAchievement and defineCounter, which ignore duplicates.
        states.Add(name, new State(name));
    }

    // =================================================================
    // Active the state with the given name
    // @param[in] name The name of the state
    public void activeState(string name)
    {
        if (states.ContainsKey(name))
        {
            // The state is read, changed and written back. If State is a value type, changing only
            // the local copy would never reach the dictionary.
            State s = states[name];
            s.active();
            states[name] = s;
        }
    }

    // =================================================================
    // Deactive the state with the given name
    // @param[in] name The name of the state
    public void deactiveState(string name)
    {
        if (states.ContainsKey(name))
        {
            State s = states[name];
            s.deactive();
            states[name] = s;
        }
    }

    // =================================================================
    // Check the state is active or not 
    // @param[in] name The name of the state
    // @ret true if active, false if not
    public bool isActiveState(string name)
    {
        if (states.ContainsKey(name))
        {
            return states[name].isActive();
        }
        return false;
    }

    // =================================================================
    // RESET all states
    public void resetAllStates()
    {
        // The keys are copied first because assigning through the indexer while enumerating the
        // dictionary would throw InvalidOperationException on Mono/.NET.
        List<string> keys = new List<string>(states.Keys);
        foreach (string key in keys)
        {
            State s = states[key];
            s.deactive();
            states[key] = s;
        }
    }

    // =================================================================
    // Define a new achievement
    // @param[in] name The name of the achievement
    // @param[in] description The description to show when achievement unlocked
    // @param[in] statesList the list of states to check that activates this achievement
    public void defineAchievement(string name, string description, string[] statesList)
    {
        // A second definition with the same name is ignored, so its description, states and
        // counters are discarded.
        if (achievements.ContainsKey(name))
        {
            return;
        }
        Achievement achievement = new Achievement(name, description);
        foreach (string stateName in statesList)
        {
            achievement.addState(stateName);
        }
        achievements.Add(name, achievement);
    }

    // =================================================================
    // Define a counter for the given achievement
    // @param[in] achievement achievement name
    // @param[in] name counter name
    // @param[in] initialValue initial value of the counter
    // @param[in] activation type of activation (Mayor, Minor, Equal)
    // @param[in] activationValue use with the type of activation the value to active the achievement
    public void defineCounter(string achievement, string name, float initialValue, Counter.Activation activation, float activationValue)
    {
        if (achievements.ContainsKey(achievement))
        {
            achievements[achievement].defineCounter(name, initialValue, activation, activationValue);
        }
    }

    // =================================================================
    // Check the given achievement status
    // @param[in] achievementName achievement name to check
    // @ret true the given achievement is unlocked, false if not
    public bool checkAchievement(string achievementName)
    {
        // An unknown name gives false, but a defined achievement with no counters gives true.
        if (achievements.ContainsKey(achievementName))
        {
            return achievements[achievementName].isUnlocked();
        }
        return false;
    }

    // =================================================================
    // Get all achievement counters values
    // @param[in] name achievement name
    // @param[out] values dictionary with all counter names and values (copy)
    public void getAchievementValues(string name, out Dictionary<string, float> values)
    {
        // The output is never null. For an unknown achievement it is an empty dictionary.
        values = new Dictionary<string, float>();
        if (achievements.ContainsKey(name))
        {
            Dictionary<string, float> vals;
            achievements[name].GetAchievementValues(out vals);
            foreach (var cnt in vals)
            {
                values.Add(cnt.Key, cnt.Value);
            }
        }
    }

    // =================================================================
    // Set the value for the named counter in the given achievement
    // @param[in] achievement The achievement name
    // @param[in] name The counter name in the given achievement
    // @param[in] value The value to set in the counter
    public void setAchievementCounterValue(string achievement, string name, float value)
    {
        if (achievements.ContainsKey(achievement))
        {
            achievements[achievement].setCounterValue(name, value);
        }
    }

    // =================================================================
    // Reset all counters values to initialValue
    // @param[in] achievement The achievement name
    public void ResetAchievementCounters(string achievement)
    {
        if (achievements.ContainsKey(achievement))
        {
            achievements[achievement].ResetCounters();
        }
    }

    // =================================================================
    // Clear all definitions of achievements
    public void ClearDefinitions()
    {
        // Only achievements are removed. States stay defined, so defining the same state again
        // afterwards throws.
        achievements.Clear();
    }

    // =================================================================
    // Return the counters progress. NOTE: see "GetIntProgress" in Counter calss to have more information
    // @param[in] achievement The achievement name
    // @ret progress of the counters
    public string GetAchievementCountersProgress(string achievement)
    {
        if (achievements.ContainsKey(achievement))
        {
            return achievements[achievement].GetCountersProgress();
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the summed per-counter percentage, or 0 for an unknown achievement.
    /// </summary>
    public float GetAchievementCountersPerCent(string achievement)
    {
        if (achievements.ContainsKey(achievement))
        {
            return achievements[achievement].GetCountersPerCent();
        }
        return 0;
    }
    // =================================================================
    // Set the given value to the counter with the given name for all achievements
    // @param[in] name The counter name to change the value
    // @param[in] value The value to set in the counter
    public void setCounterValue(string name, float value)
    {
        // A counter name may appear in several achievements. Each one changes only while its own
        // required states are active and it is still locked.
        foreach (var a in achievements)
        {
            if (a.Value.ContainsCounter(name))
            {
                a.Value.setCounterValue(name, value);
            }
        }
    }

    // =================================================================
    // Increment the given value to the counter with the given name for all achievements
    // @param[in] name The counter name to change the value
    // @param[in] value The value to increment in the counter
    public void incrementCounter(string name, float value = 1.0f)
    {
        foreach (var a in achievements)
        {
            if (a.Value.ContainsCounter(name))
            {
                a.Value.incrementCounter(name, value);
            }
        }
    }

    // =================================================================
    // Decrement the given value to the counter with the given name for all achievements
    // @param[in] name The counter name to change the value
    // @param[in] value The value to decrement in the counter
    public void decrementCounter(string name, float value = 1.0f)
    {
        foreach (var a in achievements)
        {
            if (a.Value.ContainsCounter(name))
            {
                a.Value.decrementCounter(name, value);
            }
        }
    }


}
/**
 * Handles an achievement like a collection of states and counters
 */
public class Achievement
{
    // =================================================================
    // Description of the achievement
    private string Description;
    // =================================================================
    // Icon of the achievement
    private Sprite Icon;
    // =================================================================
    // Lock state
    private bool unlocked;
    // =================================================================
    // Name of the achievement
    private string name;
    // =================================================================
    // List of all states for this achievement
    private List<string> states;
    // =================================================================
    // Dictionary of all counters in this achievement
    Dictionary<string, Counter> counters;

    // =================================================================
    // Constructor
    // @param[in] name Name of the achievement
    // @param[in] description Description to show when unlock
    public Achievement(string name, string description)
    {
        this.name = name;
        this.Description = description;
        this.states = new List<string>();
        this.counters = new Dictionary<string, Counter>();
    }

    // =================================================================
    // Add a state to the achievement
    // @param[in] name State name
    public void addState(string name)
    {
        states.Add(name);
    }

    // =================================================================
    // Check if the achievement state is active
    // @ret true if all states are active, false otherwise
    public bool isActiveState()
    {
        // Once every counter has met its target this returns false, so all counter updates below
        // stop and the values freeze at the point of unlocking.
        if (isUnlocked())
        {
            // No reactiva
            return false;
        }
        // A state name that was never defined reads as inactive, so the achievement never
        // progresses. An empty state list means the achievement is always open until unlocked.
        foreach (string stateName in states)
        {
            if (!Achieve.GetInstance().isActiveState(stateName))
            {
                return false;
            }
        }
        return true;
    }

    // =================================================================
    // define a new counter for this achievement
    // @param[in] name counter name
    // @param[in] initialValue Initial value of the counter
    // @param[in] activation Type of activation (Mayor, Minor, Equal)
    // @param[in] activationValue Value to compare with the value of the counter acording the activation type
    public void defineCounter(string name, float initialValue, Counter.Activation activation, float activationValue)
    {
        // A duplicate counter name keeps the first definition, with its initial value and target.
        if (!counters.ContainsKey(name))
        {
            counters.Add(name, new Counter(name, initialValue, activation, activationValue));
        }
    }

    // =================================================================
    // Check if this achievement contains a counter with the given name
    // @param[in] name counter name to check
    // @ret true contains the counter, false doesnt contains the counter
    public bool ContainsCounter(string name)
    {
        return counters.ContainsKey(name);
    }

    // =================================================================
    // Set the given value to the counter if acievement has states active
    // @param[in] name Counter name to change the value
    // @param[in] value Value to set in the counter
    public void setCounterValue(string name, float value)
    {
        // Counters change only while every required state is active and the achievement is still
        // locked. Other calls are dropped silently.
        if (isActiveState() && counters.ContainsKey(name))
        {
            // The counter is read, changed and stored back so that the change also holds if
            // Counter is a value type.
            Counter c = counters[name];
            c.setValue(value);
            counters[name] = c;
        }
    }

    // =================================================================
    // Increment the counter with the given dounter value if achievement has states active
    // @param[in] name Counter name to change the value
    // @param[in] value Value to increment in the counter
    public void incrementCounter(string name, float value = 1f)
    {
        if (isActiveState() && counters.ContainsKey(name))
        {
            Counter c = counters[name];
            c.incrementValue(value);
            counters[name] = c;
        }
    }

    // =================================================================
    // Decrement the counter with the given dounter value if achievement has states active
    // @param[in] name Counter name to change the value
    // @param[in] value Value to decrement in the counter
    public void decrementCounter (string name, float value = 1f)
    {
        if (isActiveState() && counters.ContainsKey(name))
        {
            Counter c = counters[name];
            c.dencrementValue(value);
            counters[name] = c;
        }
    }

    // =================================================================
    // Get all counter values in this achievement
    // @param[out] values Dictionary with all counter names and currents values (copy)
    public void GetAchievementValues(out Dictionary<string, float> values)
    {
        values = new Dictionary<string, float>();
        foreach (KeyValuePair<string, Counter> cnt in counters)
        {
            values.Add(cnt.Key, cnt.Value.getValue());
        }
    }

    // =================================================================
    // Reset all counter values to initialValue defined in define counter
    public void ResetCounters()
    {
        // The keys are copied because writing back into counters during enumeration would
        // invalidate the enumerator.
        List<string> keys = new List<string>(counters.Keys);
        foreach (string cnt in keys)
        {
            Counter counter = counters[cnt];
            Debug.Log("ResetCounters " + counter.getValue());
            counter.reset();
            counters[cnt] = counter;
            Debug.Log("--> " + counters[cnt].getValue());
        }
    }

    // @ret string with concatenation of all counters values
    // @note this method its only for information, dont use for logical stuff
    public string GetCountersProgress()
    {
        string r = string.Empty;
        foreach (KeyValuePair<string, Counter> cnt in counters)
        {
            // The pieces are joined with no separator, in the dictionary's enumeration order.
            r += (cnt.Value.GetIntProgress());
        }
        return r;
    }
    // @ret count of counters per cent progress  
    public float GetCountersPerCent()
    {
        // Per-counter percentages are added, not averaged. Two counters at 50 each give 100.
        float progress = 0;
        foreach (KeyValuePair<string, Counter> cnt in counters)
        {
            progress += (cnt.Value.GetPerCentProgress());
        }
        return progress;
    }

	
    // =================================================================
    // Check the achievement if is unlocked
    // @ret true unlocked, false locled
    public bool isUnlocked()
    {
        // With no counters defined the loop is empty and the achievement counts as unlocked from
        // the start. Unlocking is worked out from the counters each time, so resetting counters
        // can lock it again.
        foreach (KeyValuePair<string, Counter> cnt in counters)
        {
            if (!cnt.Value.isActive())
            {
                return false;
            }
        }
        return true;
    }
    // =================================================================
    // Get a text description of the achievement
    // @ret string with text
    public override string ToString()
    {
        return string.Format("[Achievement] " + name);
    }
}
