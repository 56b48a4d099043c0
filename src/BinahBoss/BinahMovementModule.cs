/*
 * Drives the boss around the map: it keeps a shuffled queue of the player's opened departments,
 * walks to the center node of each, and waits there for a random time before heading to the next.
 * Execute is called repeatedly; each call first honours an action block and the stop timer, then
 * overloads any creature at the current node, then either handles arrival or reissues the move.
 * Stop and Move together carry an in-progress move's end callback across pauses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BinahBoss
{
    public class BinahMovementModule 
    {
        BinahMoveState _currentMoveState;
        /// <summary>
        /// Unique departments from the player's opened areas, filled once in Init.
        /// </summary>
        List<SefiraEnum> movableSefira = new List<SefiraEnum>();
        Queue<SefiraEnum> movementQueue = new Queue<SefiraEnum>();

        /// <summary>
        /// Starts as BINAH, so the first shuffled round leaves that department out.
        /// </summary>
        SefiraEnum currentDestSefira = SefiraEnum.BINAH;
        BinahCoreScript _coreScript;

        Timer _stopMovetimer = new Timer();

        BinahVoidAction _arrivedAction;
        bool _actionBlocked;

        public BinahMovementModule(BinahCoreScript coreScript)
        {
            _coreScript = coreScript;
            Init();
        }

        public BinahMoveState CurrentMoveState => _currentMoveState;

        public BinahCoreScript CoreScript => _coreScript;

        private MovableObjectNode Movable => CoreScript.movable;
        bool IsMoving => Movable.IsMoving(); 

        void Init()
        {
            var playerAreaList = PlayerModel.instance.GetOpenedAreaList();
            movableSefira.Clear();
            foreach (Sefira s in playerAreaList)
            {
                // Skips duplicates so each department appears once in every shuffled round.
                if (movableSefira.Contains(s.sefiraEnum)) continue;
                movableSefira.Add(s.sefiraEnum);
            }
            Arrived();
        }

        public void Execute()
        {
            if (_actionBlocked) return;
            if (_stopMovetimer.started && !_stopMovetimer.RunTimer())
                return;

            if(Movable.currentNode != null)
            {
                CreatureModel creature = Movable.currentNode.connectedCreature;
                if (creature != null && !creature.isOverloaded)
                {
                    CoreScript.MakeOverload(creature, OverloadType.DEFAULT);
                }
            }

            if (CheckArrived())
            {
                Arrived();
            }
            else if (!IsMoving)
            {
                Move();
            }

        }

        bool CheckArrived()
        {
            if (GetCurrentDestNode() == Movable.currentNode)
            {
                return true;
            }
            return false;
        }

        public void Arrived()
        {
            // Refills only when every queued department has been visited; needs at least one
            // department other than the current destination, since Dequeue on an empty queue
            // throws.
            if (movementQueue.Count == 00)
            {
                List<SefiraEnum> sefiraCopy = new List<SefiraEnum>();
                sefiraCopy.AddRange(movableSefira);
                // Leaving out the department just reached keeps a new round from starting where
                // the last one ended; with A, B, C and current C, the queue gets A and B in random
                // order.
                sefiraCopy.Remove(currentDestSefira);
                while (sefiraCopy.Count > 0)
                {
                    SefiraEnum sefira = sefiraCopy[UnityEngine.Random.Range(0, sefiraCopy.Count)];
                    movementQueue.Enqueue(sefira);
                    sefiraCopy.Remove(sefira);
                }
            }
            currentDestSefira = movementQueue.Dequeue();
            StopByTime(BinahCoreScript.ArriveStopTime.GetRandomFloat());
        }

        public void StopByTime(float stopTime)
        {
            _stopMovetimer.StartTimer(stopTime);
            Stop();
        }

        public void StopByAction()
        {
            _actionBlocked = true;
            Stop();
        }

        void Stop()
        {
            CreatureCommand currentCommand = CoreScript.model.GetCurrentCommand();
            // The end callback is read before ClearCommand discards the command, and Move
            // reattaches it to the next move command, so a pause does not drop it.
            if (currentCommand is MoveCreatureCommand)
            {
                CreatureCommand.OnCommandEnd endCmd = CoreScript.model.GetCurrentCommand().endCmd;
                if (endCmd != null)
                {
                    _arrivedAction = new BinahVoidAction(endCmd.Invoke);
                }
            }
            CoreScript.model.ClearCommand();
        }

        public void RelaseMovement()
        {
            // Stopping the timer too lets the next Execute move at once rather than finish a
            // pending wait.
            _stopMovetimer.StopTimer();
            _actionBlocked = false;
        }

        public void Move()
        {
            CoreScript.model.MoveToNode(GetCurrentDestNode());
            if (_arrivedAction != null)
            {
                CoreScript.model.GetCurrentCommand().SetEndCommand(new CreatureCommand.OnCommandEnd(_arrivedAction.Invoke));
                _arrivedAction = null;
            }
        }

        private MapNode GetCurrentDestNode()
        {
            var sefira = SefiraManager.instance.GetSefira(currentDestSefira);
            return sefira.sefiraPassage.centerNode;
        }
    }
}
