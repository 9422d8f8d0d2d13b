using System.Linq;
using UnityEngine;

// This code extends the base KSP classes.
namespace ExtinguisherMod
{
    /// <summary>
    /// Cools hot engine parts across the vessel by spending a resource held on this part.
    /// </summary>
    public class ModuleExtinguisher : PartModule
    {
        /* Fields are members of the Part Module that (optionally) display a value
         * to the player in the right hand information panel. They can be static text,
         * draggable sliders, et cetera. See http://kerbalspaceprogram.com/namespaces/index.html
         * for a full list of options.
         *
         * Any field can be optionally tagged with `isPersistant = true`. When set, the value of
         * this field is written when the game is saved and loaded back thereafter.
         */

        [KSPField(isPersistant = true, guiActive = false)]
        public bool Activated = false; // Toggle Switch for activating Extinguisher
        [KSPField(isPersistant = false, guiActive = false)]
        public float ThresholdUnderMaxTemp = 200f; // Threshold so the Extinguisher only get used if you get hot.
        [KSPField(isPersistant = false, guiActive = false)]
        public float TempDecrease = 100f; // Change in Temperature per second.
        [KSPField(isPersistant = false, guiActive = false)]
        public float ExtinguishingAgentCostPerTempPerMass = 1.0f; // Cost in Extinguishing agent per Unit of Temperature Decrease
        [KSPField(isPersistant = false, guiActive = false)]
        // Name of the Extinguishing agent in the parts Resources
        public string ExtinguishingAgentName = "SolidFuel";

        // A private variable. Won't show up in the GUI, and the value won't be saved.
        private double timeon;

        //Activate fire extinguisher
        [KSPAction("Activate Extinguisher")]
        public void ActivateExtinguisher(KSPActionParam ap)
        {
            Activated = true;
            Events["Toggle"].guiName = "Deactivate";
        }
        //Deactivate fire extinguisher
        [KSPAction("Deactivate Extinguisher")]
        public void DeactivateExtinguisher(KSPActionParam ap)
        {
            Activated = false;
            Events["Toggle"].guiName = "Activate";
        }
        //Toggle fire extinguisher
        [KSPAction("Toggle Extinguisher")]
        public void ToggleExtinguisher(KSPActionParam ap)
        {
            Toggle();
        }

        /// <summary>
        /// Expects this part to carry a ModuleEngines. It runs that engine at full throttle for its
        /// visual effect and hides the engine's own controls.
        /// </summary>
        public void effectson()
        {
            var engine = part.Modules.OfType<ModuleEngines>().FirstOrDefault();
            engine.Events["Activate"].guiActive = false;
            engine.Events["Shutdown"].guiActive = false;
            engine.Fields["realIsp"].guiActive = false;
            engine.Fields["status"].guiActive = false;
            engine.Fields["statusL2"].guiActive = false;
            engine.Fields["finalThrust"].guiActive = false;
            engine.Fields["fuelFlowGui"].guiActive = false;
            engine.EngineIgnited = true;
            engine.engineShutdown = false;
            engine.currentThrottle = 1.0f;
        }

        /// <summary>
        /// Hides the same controls and leaves the engine ignited, with zero throttle and shutdown
        /// set.
        /// </summary>
        public void effectsoff()
        {
            var engine = part.Modules.OfType<ModuleEngines>().FirstOrDefault();
            engine.Events["Activate"].guiActive = false;
            engine.Events["Shutdown"].guiActive = false;
            engine.Fields["realIsp"].guiActive = false;
            engine.Fields["status"].guiActive = false;
            engine.Fields["statusL2"].guiActive = false;
            engine.Fields["finalThrust"].guiActive = false;
            engine.Fields["fuelFlowGui"].guiActive = false;
            engine.EngineIgnited = true;
            engine.engineShutdown = true;
            engine.currentThrottle = 0.0f;
        }

        [KSPEvent(name = "Toggle", isDefault = false, guiActive = true, guiName = "Activate")]
        public void Toggle()
        {
            // Toggle logic: If the event was [Activate], Activate the Extinguisher.
            // If the event was [Deactivate], Deactivate the Extinguisher.
            // We reset the guiName field on activation to display the appropriate option next time it's pressed.


            if (Events["Toggle"].guiName == "Activate") // The first type of Toggle. There are many ways to do this.
            {
                Activated = true;
                Events["Toggle"].guiName = "Deactivate"; // Change the text. This can be done whenever you need.
            }
            else
            {
                Activated = false;
                Events["Toggle"].guiName = "Activate";
            }
        }

        public override void OnUpdate()
        {
            double ExtinguishingAgentCost = 0.0;


            if (Activated)
            {

                // The Extinguisher uses cost for different temperature gradient than all engines since I can't really
                // name the resource anything in particular, and I noted that it varies between partmodules
                foreach (Part p in vessel.parts)
                {
                    foreach (PartModule module in p.Modules)
                    {
                        // A part with several engine modules of this class name is cooled once per
                        // module each frame.
                        if (module.ClassName == "ModuleEngines")
                            if (p.temperature > p.maxTemp - ThresholdUnderMaxTemp)
                            {
                                // Agent used this frame for one hot part. Example: 1.0 × (100 ×
                                // 0.02 s) × 2 mass = 4 units to cool 2 degrees.
                                ExtinguishingAgentCost = ExtinguishingAgentCostPerTempPerMass * (TempDecrease * Time.deltaTime) * p.mass;
                                // The agent comes from this part's resources, not from the part
                                // being cooled.
                                foreach (PartResource resource in part.Resources)
                                {
                                    if (resource.info.name == ExtinguishingAgentName)
                                    {
                                        if (ExtinguishingAgentCost <= resource.amount)
                                        {
                                            p.temperature = (float)p.temperature - TempDecrease * Time.deltaTime;
                                            resource.amount = resource.amount - ExtinguishingAgentCost;
                                            ExtinguishingAgentCost = 0.0;
                                            timeon = Planetarium.GetUniversalTime();
                                        }
                                        else
                                        {
                                            // With too little agent, cooling is scaled by the
                                            // share that can be paid. Example: 1 unit left of 4
                                            // needed cools 0.5 of the 2 degrees.
                                            p.temperature = p.temperature - TempDecrease * Time.deltaTime * ((float)resource.amount / (float)ExtinguishingAgentCost);
                                            // The unpaid remainder carries over to any further
                                            // resource entry with the same name in the loop.
                                            ExtinguishingAgentCost = ExtinguishingAgentCost - resource.amount;
                                            resource.amount = 0.0;
                                        }
                                    }
                                }
                            }
                    }
                }

                // The label is set from Activated every update, so Toggle, which branches on the
                // label, stays in step after a load restores Activated.
                Events["Toggle"].guiName = "Deactivate";
            }
            else
            {
                Events["Toggle"].guiName = "Activate";
            }

            // Effects stay on for one second of universal time after the last fully paid cooling
            // step. Partial steps do not extend it.
            if (timeon + 1.0 > Planetarium.GetUniversalTime())
            {
                effectson();
            }
            else
            {
                effectsoff();
            }
        }
    }
}
