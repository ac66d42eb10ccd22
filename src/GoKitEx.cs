/*
 * Extension methods that ask Go.tweensWithTarget for the tweens targeting an object, passing
 * isChainOrFlow through, then destroy or force-complete each one; a null list is skipped.
 */
using UnityEngine;

public static class GoKitEx {

    public static void TweensDestroy(this object self, bool isChainOrFlow = false)
    {
        var list = Go.tweensWithTarget(self, isChainOrFlow);
        if(list != null)
        {
            foreach(var tween in list)
            {
                tween.destroy();
            }
        }
    }

    public static void TweensComplete(this object self, bool isChainOrFlow = false)
    {
        var list = Go.tweensWithTarget(self, isChainOrFlow);
        if (list != null)
        {
            foreach (var tween in list)
            {
                tween.complete();
            }
        }
    }
}
