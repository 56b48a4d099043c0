/*
 * Plain data record of one creature's activation state; id stays -1 until a metadata id is
 * assigned.
 */
using UnityEngine;

namespace CreatureGenerate
{
    public class ActivateStateModel
    {
        public long id = -1;        // creature metadata ID
        public RiskLevel riskLevel; // creatrue risk level
        public bool isUsed;         // using generation ticket->true
        public bool isRemoved;      // offed conversational mode -> true
        public bool isKit; //testKit
    }
}
