using UnityEngine;

public class aniMationSpeed : MonoBehaviour {
    /// <summary>
    /// 1 plays at normal speed.
    /// </summary>
    public float Speed = 1;
    // Use this for initialization
    void Start () {
        Animation a = this.GetComponent<Animation>();
        // Only the default clip's state gets this speed.
        AnimationState MyAction = a[a.clip.name];
        MyAction.speed = this.Speed;
    }

    // Update is called once per frame
    void Update () {

    }
}
