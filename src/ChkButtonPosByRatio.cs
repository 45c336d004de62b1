/*
 * Moves this object by moveValue once, in Awake, when the screen's aspect ratio is tall enough.
 * GetAspectRatio turns the screen size into a small width:height pair, and SetTransPos compares
 * height over width against 1.5.
 */
using UnityEngine;

public class ChkButtonPosByRatio : MonoBehaviour
{

    public Vector3 moveValue;

    
    void Awake()
    {
        Vector2 check = GetAspectRatio(Screen.width, Screen.height);
        SetTransPos(check);
    }

    //기준 비율 4:3, 15:9, 16:9
    public void SetTransPos(Vector2 ratio)
    {
        // Portrait 1080x1920 gives (9,16), so 16/9 ≈ 1.78 and the object moves. Portrait 768x1024
        // gives (3,4), so 1.33 leaves it in place. A landscape ratio such as (16,9) gives 0.56 and
        // never moves it.
        float value = Mathf.Abs((ratio.y / ratio.x));
       
        if (value < 1.5f)
        {
            //nothing to do
            return;
        }
        else
        { 
            //15:09 mode,iphoneX mode
            MoveTrans(); 
        }

    }

    //화면의 비율 체크
    public Vector2 GetAspectRatio(int x, int y)
    {
        Vector2 result = new Vector2(0, 0);

        float _w = (float)x / (float)y;

        // Finds the smallest multiplier i for which width/height times i, rounded to two decimals,
        // equals a whole number. For example, 0.5625 stops at i = 16 with 9.0.
        int i = 0;
        while (true)
        {
            i++;
            if (System.Math.Round(_w * (float)i, 2) == Mathf.RoundToInt((_w * (float)i)))
                break;
        }

        result = new Vector2((float)System.Math.Round(_w * (float)i, 2), (float)i);
        // When the multiplier exceeds 16, both parts are halved and the height is reduced by a
        // further 0.5.
        if (result.y > 16)
        {
            Mathf.Floor(result.x = result.x * 0.5f);
            Mathf.Floor(result.y = result.y * 0.5f);
            result.y = result.y - 0.5f;
            Debug.Log("Floor");
        }
        return result;
    }


    //transform 움직임
    public void MoveTrans()
    {
        transform.position += moveValue;
    }

    public void SetCanvasMatchMod()
    {
    }
}
