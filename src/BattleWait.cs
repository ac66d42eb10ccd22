/*
 * A coroutine yield that counts down in battle time. Unity polls keepWaiting while the coroutine
 * is suspended, and each poll subtracts the elapsed Time.time multiplied by the static timeScale.
 * While the static isPause is set, the clock restarts each poll, so paused time is never counted.
 * The same static timeScale is read by other classes as their tween time scale.
 */
using UnityEngine;

public class BattleWait : CustomYieldInstruction
{
    static float _timeScale = 1;

    public static float timeScale
    {
        get { return _timeScale; }
        set { _timeScale = value; }
    }

    static bool _isPause = false;

    public static bool isPause
    {
        get { return _isPause; }
        set { _isPause = value; }
    }

    float startTime = 0;
    float waitTime = 0;

    public BattleWait(float time)
    {
        waitTime = time;
        startTime = Time.time;
    }

    public override bool keepWaiting
    {
        get
        {
            if (_isPause)
            {
                startTime = Time.time;
                return true;
            }
            else
            {
                //ゲーム内時間の差分取得
                waitTime -= (Time.time - startTime) * _timeScale;
                startTime = Time.time;

                if (waitTime <= 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
    }
}
