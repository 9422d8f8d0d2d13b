// Stand-in for Kerbal Space Program, with only what ExtinguisherMod calls, written from its callers; not the game's code.
// As in the game, a module's Events and Fields are made from its own [KSPEvent] methods and [KSPField] fields.
// Part, PartResource, PartResourceDefinition and Vessel only hold state; the universal time is set by whoever plays the game's part.
using System;
using System.Collections.Generic;
using System.Reflection;

[AttributeUsage(AttributeTargets.Field)]
public class KSPField : Attribute
{
    public bool isPersistant;
    public bool guiActive;
}

[AttributeUsage(AttributeTargets.Method)]
public class KSPAction : Attribute
{
    public string guiName;

    public KSPAction(string guiName)
    {
        this.guiName = guiName;
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class KSPEvent : Attribute
{
    public string name;
    public bool isDefault;
    public bool guiActive;
    public string guiName;
}

public class KSPActionParam
{
}

public class BaseEvent
{
    public string guiName;
    public bool guiActive;
}

public class BaseField
{
    public bool guiActive;
}

public class PartModule
{
    public Part part;
    public Vessel vessel;
    public readonly Dictionary<string, BaseEvent> Events = new Dictionary<string, BaseEvent>();
    public readonly Dictionary<string, BaseField> Fields = new Dictionary<string, BaseField>();

    public PartModule()
    {
        foreach (MethodInfo method in GetType().GetMethods())
            foreach (KSPEvent kspEvent in method.GetCustomAttributes(typeof(KSPEvent), true))
                Events[kspEvent.name ?? method.Name] = new BaseEvent { guiName = kspEvent.guiName, guiActive = kspEvent.guiActive };
        foreach (FieldInfo field in GetType().GetFields())
            foreach (KSPField kspField in field.GetCustomAttributes(typeof(KSPField), true))
                Fields[field.Name] = new BaseField { guiActive = kspField.guiActive };
    }

    public string ClassName => GetType().Name;

    public virtual void OnUpdate()
    {
    }
}

public class ModuleEngines : PartModule
{
    [KSPField(guiActive = true)] public float realIsp;
    [KSPField(guiActive = true)] public string status;
    [KSPField(guiActive = true)] public string statusL2;
    [KSPField(guiActive = true)] public float finalThrust;
    [KSPField(guiActive = true)] public float fuelFlowGui;
    public bool EngineIgnited;
    public bool engineShutdown;
    public float currentThrottle;

    /// <summary>
    /// This stub only sets the two flags. The game's engine module does more on activation, such as
    /// switching which of its Activate and Shutdown buttons is shown.
    /// </summary>
    [KSPEvent(guiActive = true, guiName = "Activate Engine")]
    public void Activate()
    {
        EngineIgnited = true;
        engineShutdown = false;
    }

    [KSPEvent(guiActive = true, guiName = "Shutdown Engine")]
    public void Shutdown()
    {
        engineShutdown = true;
    }
}

public class Part
{
    public List<PartModule> Modules = new List<PartModule>();
    public List<PartResource> Resources = new List<PartResource>();
    public double temperature;
    public double maxTemp;
    public float mass;
}

public class PartResource
{
    public PartResourceDefinition info;
    public double amount;
}

public class PartResourceDefinition
{
    public string name;
}

public class Vessel
{
    public List<Part> parts = new List<Part>();
}

public static class Planetarium
{
    public static double UniversalTime;

    public static double GetUniversalTime()
    {
        return UniversalTime;
    }
}
