using UnityEngine;

public class PosInverseScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // World x decides the side, and the local x is then given a matching sign without changing
        // its size: a negative world x forces the local x to be zero or below, otherwise zero or
        // above.
        float bet = this.transform.position.x; //이동에 따른 위치 값을 구합니다
        float num = this.transform.localPosition.x;

        //각 위쭉을 구분해서 x 값을 조정합니다 (UI는 x 가 +로 가면 오른쪽)
        //배치하다보니 스크립트의 값과 Transform의 값이 이상해서 변경
        if(bet<0)
        {
         if(num>0)
         {
          num = -num;
         }
          this.transform.localPosition = new Vector3(num, this.transform.localPosition.y, this.transform.localPosition.z);
  
        }
        else
        {       
          if(num<0)
          {
            num = -num;
          }
          this.transform.localPosition = new Vector3(num, this.transform.localPosition.y, this.transform.localPosition.z);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
