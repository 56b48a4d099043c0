/*
 * Flies a dragon across the screen toward this object's position once SetDragonMovement is called.
 * The start point is picked from the camera's current move range, and the sprite is flipped and
 * tilted to face along its path. A sound is attached to the main camera. Awake starts a speed ramp
 * on its own timer. FixedUpdate moves the dragon only after SetDragonMovement has set
 * _readyToMove, and hides this object's mesh once the dragon is within 5 units.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

/// <summary>
/// 8176 LobCorp - Yin & Yang Unit 
/// </summary>
/// 


public class YinAndYangUnion : MonoBehaviour
{
    public Transform dragon;
    public Animator dragonAnim;
    public Transform tail;

    private float _dragonSpeed = 10;
    private Vector3 _moveDirection;
    private float _bottomYPos;
    private float _distance;

    private bool _readyToMove = false;

    private SoundEffectPlayer sound;

    public void SetDragonMovement()
    {
        // 카메라 기준으로 가로&세로를 꽉 채우는 용으로 만들 것. 
        List<CameraMover.CameraMoveRange> ranges = CameraMover.instance.Range;
        CameraMover.CameraMoveRange cur = ranges[CameraMover.instance.currentRangeLevel];
        _distance = cur.max.y - cur.min.y;
        _bottomYPos = cur.min.y;
        // 시작
        // dragon movement 세팅
        dragon.position = new Vector3(UnityEngine.Random.Range(cur.min.x - 50, cur.max.x + 50), cur.max.y + 30f, 0);
        dragon.gameObject.SetActive(true);

        _moveDirection = (transform.position - dragon.position).normalized;
        // 몇도 각도?
        float angle = Mathf.Atan((dragon.position.y - transform.position.y) / (dragon.position.x - transform.position.x)) * Mathf.Rad2Deg;
        angle = Mathf.Abs(angle);
        if (dragon.position.x < transform.position.x) // 용이 왼쪽에서 등장할때
        {
            dragon.localScale = new Vector3(-1, 1, 1);
            dragon.rotation = Quaternion.Euler(new Vector3(0, 0, 90 - angle));
        }
        else // 용이 오른쪽에서 등장할때
        {
            dragon.localScale = new Vector3(1, 1, 1);
            dragon.rotation = Quaternion.Euler(new Vector3(0, 0, angle - 90));
        }
        dragonAnim.SetTrigger("Open");

        _readyToMove = true;
        // Parenting the clip to the camera at zero local offset keeps the sound at the camera's
        // position as the camera moves.
        sound = SoundEffectPlayer.PlayOnce("creature/YinAndYang/YinYang_Dragon", Camera.main.transform.position);
        sound.transform.SetParent(Camera.main.transform);
        sound.transform.localPosition = new Vector3(0, 0, 0);
        // Registers SetSoundState with the play-speed UI's space event, so that event pauses and
        // resumes this sound.
        PlaySpeedSettingUI.instance.AddSpaceEvent(SetSoundState);
    }


    private void Awake()
    {
        _readyToMove = false;
        StartCoroutine(Accelerate());
    }

    

    /// <summary>
    /// Counting from Awake, speed goes from 10 to 12.5 to 15 one second apart. Once it is no longer
    /// below 15, it jumps to 80, about two seconds in.
    /// </summary>
    IEnumerator Accelerate()
    {
        while (_dragonSpeed < 15)
        {
            _dragonSpeed += 2.5f;
            yield return new WaitForSeconds(1f);
        }

        _dragonSpeed = 80;
        yield break;

    }

    private void FixedUpdate()
    {
        if(_readyToMove)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so _dragonSpeed is in
            // units per second.
            dragon.Translate(_moveDirection * Time.deltaTime * _dragonSpeed, Space.World);
            if(Vector3.Distance(transform.position, dragon.position) <= 5)
            {
                dragonAnim.SetTrigger("Close");
                GetComponent<MeshRenderer>().enabled = false;

            }
        }
    }

    void SetSoundState(bool state)
    {
        if (sound != null)
        {
            if (state) sound.src.UnPause();
            else sound.src.Pause();
        }
    }
}
