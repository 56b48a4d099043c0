/*
 * Casts one or more overloads in a single step. The constructor builds an overload object for each
 * requested type. OnStart casts each one, turns on its body effect for the current phase and
 * registers it with the core, then ends the action in the same call.
 */
using System.Collections.Generic;

namespace BinahBoss
{
    public class BinahOverloadActivation : BinahAction
    {
        private List<BinahOverload> overloads = new List<BinahOverload>();
        public BinahOverloadActivation(BinahCoreScript binah, params OverloadType[] types) : base(binah) 
        {
            foreach (OverloadType type in types)
            {
                BinahOverload overload = null;
                switch (type)
                {
                    case OverloadType.GOLDEN:
                        overload = new GoldenOverload(binah);
                        break;
                    case OverloadType.BLACKFOG:
                        overload = new BlackFogOverload(binah);
                        break;
                    case OverloadType.WAVE:
                        overload = new WaveOverload(binah);
                        break;
                    case OverloadType.COLUMN:
                        // COLUMN creates nothing here and is skipped. A type that matches no case
                        // leaves overload null; it is still added, and OnStart's null check skips
                        // it.
                        continue;
                }
                overloads.Add(overload);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            foreach(var overload in overloads)
            {
                if(overload != null)
                {
                    overload.CastOverload();
                    AnimScript.TurnOnBodyEffect(overload.overloadType, binah.Phase);
                    binah.AddOverload(overload);
                }
            }
            EndAction();
        }
    }
}
