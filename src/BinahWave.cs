/*
 * A Binah wave that rides a ProjectileModel along randomly chosen horizontal passages, with its
 * animation events driving each cycle. Init picks the first passage and sets up the attached
 * BinahProjectile as a stationary WAVE hitbox with wave damage. Event 1 starts movement at speed 4
 * and enables damage. Reaching the far node stops the wave, plays End and disables damage. Event 0
 * then either moves the wave to a new passage and plays Restart, or destroys the unit once
 * OnDestroied has run. A timer replays a move sound at random intervals drawn from MinMax(3, 5).
 */
using BinahBoss;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.Rendering;

public class BinahWave : MonoBehaviour
{
    public ProjectileModel model;
    public ProjectileUnit unit;
    public BinahProjectile binahProjectile;
    public AnimatorEventHandler eventHandler;
    private bool _isDestroied = false;
    private Animator animator;
    private Timer _timer = new Timer();
    private MinMax MinMax = new MinMax(3,5);

    private MovableObjectNode Movable => model.GetMovableNode();
    public void Init(BinahCoreScript binah, ProjectileModel model, ProjectileUnit unit) 
    {
        this.model = model;
        this.unit = unit;
        model.SetMoveCompeleteCommand(new ProjectileModel.MoveCompeleteCommand(OnArrived));
        SetNext(GetPassage(null));
        animator = this.unit.animTargetAnim;
        eventHandler.SetAnimEvent(AnimEventControl);
        // Setting origin and dest both to zero keeps BinahProjectile from moving itself, and
        // marking it arrived skips its arrival check, so only the ProjectileModel moves the wave.
        binahProjectile.origin =
        binahProjectile.dest = Vector3.zero;
        binahProjectile.SetArrived(true);
        binahProjectile.binah = binah; 
        binahProjectile.damageInfo = BinahStaticData.Wave_Damage;
        binahProjectile.type = BinahProjectileType.WAVE;
        _timer.StartTimer(MinMax.GetRandomFloat());
    }

    /// <summary>
    /// Draws passages at random without replacement, skipping the one given, until it finds one
    /// that is horizontal, not an isolate room and active. If none qualifies, it still returns the
    /// last one drawn; it returns null only when no other passage exists.
    /// </summary>
    private static PassageObjectModel GetPassage(PassageObjectModel current) 
    {
        List<PassageObjectModel> passages = new List<PassageObjectModel>();
        passages.AddRange(MapGraph.instance.GetPassageObjectList());
        if (current != null) 
        {
            passages.Remove(current);
        }
        if (passages.Count == 0) 
        {
            return null;
        }
        PassageObjectModel obj = null;
        do
        {
            obj = passages[UnityEngine.Random.Range(0, passages.Count)];
            passages.Remove(obj);
            if (obj.type != PassageType.VERTICAL && !obj.IsIsolate() && obj.isActivate) 
            {
                break;
            }
        } while (passages.Count > 0);
        return obj;

    }

    private void SetNext(PassageObjectModel passage)
    {
        var rand = UnityEngine.Random.value;
        // For example, a random value of 0.7 gives LEFT, so the wave starts at the passage's left
        // node and moves to its right node.
        UnitDirection current = rand > 0.5f ? UnitDirection.LEFT : UnitDirection.RIGHT;
        MapNode left = null, right = null;

        left = passage.GetLeft();
        right = passage.GetRight();
        MapNode startNode = null, endNode = null;

        model.GetMovableNode().SetDirection(current);
        if (current == UnitDirection.LEFT)
        {
            startNode = left;
            endNode = right;
        }
        else 
        {
            startNode = right;
            endNode = left;
        }
        Movable.SetCurrentNode(startNode);
        model.MoveToNode(endNode);
        // The completion command is registered again after each MoveToNode call, so each leg ends
        // in OnArrived.
        model.SetMoveCompeleteCommand(new ProjectileModel.MoveCompeleteCommand(OnArrived));
    }

    public void OnArrived(ProjectileModel model) 
    {
        model.baseMovement = 0;
        animator.SetTrigger("End");
        binahProjectile.SetDamageState(false);
    }

    public void OnDestroied() 
    {
        _isDestroied = true;
        animator.SetTrigger("End");
        binahProjectile.SetDamageState(false);
        model.baseMovement = 0;
        _timer.StopTimer();
    }

    private void MoveToNext() 
    {
        var passage = GetPassage(model.GetMovableNode().currentPassage);
        if (passage == null)
        {
            // Falls back to the passage of a random roaming node when no other passage was found.
            passage = MapGraph.instance.GetRoamingNodeByRandom().GetAttachedPassage();
        }
        SetNext(passage);
        animator.SetTrigger("Restart");
    }

    public void Timer() 
    {
        SoundEffectPlayer.Play(BinahSoundInfo.Thron_Move, this.transform);
    }

    public void AnimEventControl(int index) 
    {
        switch (index)
        {
            case 0:
            {
                if (!_isDestroied)
                {
                    MoveToNext();
                }
                else 
                {
                    model.DestroyUnit();
                }

                break;
            }
            case 1:
            {
                this.model.baseMovement = 4;
                binahProjectile.SetDamageState(true);
                break;
            }
            case 200:
            {
                    SoundEffectPlayer.PlayOnce(BinahSoundInfo.Thorn_Create, transform.position);
                    break;
            }
        }
    }

    private void FixedUpdate()
    {
        if (_timer.RunTimer()) 
        {
            _timer.StartTimer(MinMax.GetRandomFloat());
            Timer();
        }
    }
}
