/*
 * On start, tells each singleton under the root object to destroy itself, destroys the root, then
 * reloads the Title scene to restart the game.
 */
using UnityEngine;

public class WhGameResetCtrl : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        WhSingletonRoot root = null;

        if (WhCommon.FindObj(ref root))
        {
            GameObject obj = root.gameObject;
            //Rootが持つシングルトンクラスすべてに、自分自身を殺してよろしい、と命令
            obj.BroadcastMessage("InstanceDestroy", SendMessageOptions.DontRequireReceiver);

            //最後にRootを殺す
            Object.Destroy(obj);
        }


        Debug.Log("Restart Game!!");
        //リロードを実行
        Application.LoadLevel("Title");
    }
}
