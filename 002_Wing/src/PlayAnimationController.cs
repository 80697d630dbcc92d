/*
 * Plays named clips on the Animation component of aniModel and, with each clip, plays the child
 * AudioSources whose GameObject name matches the clip while stopping the others. Start can play
 * curMotion at once; with autoCross, Update moves on to the next clip whenever nothing is playing,
 * wrapping back to the first.
 */
using UnityEngine;

//当前动作 控制器
public class PlayAnimationController : MonoBehaviour
{
    //动画模型
    public GameObject aniModel;

    //音效
    AudioSource[] effectAudios;

    //动作
    public int curMotion = 0;

    public bool autoCross = false;

    public bool autoPlay = true;

    //动作名称列表
    public string[] motions;

    // Use this for initialization
    void Start()
    {
        GameObject effect = null;
        foreach (Transform item in this.gameObject.GetComponentsInChildren<Transform>())
        {
            // The name test ignores case and checks this object and all its descendants; the last
            // match found wins.
            if (item.name.ToLower() == "anieffect")
            {
                effect = item.gameObject;
            }
        }
        if (effect != null)
        {
            effectAudios = effect.GetComponentsInChildren<AudioSource>(); //audio components
        }
        if (autoPlay && aniModel != null && motions.Length > 0)
        {
            Effect(curMotion);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (autoCross && aniModel != null && !aniModel.GetComponent<Animation>().isPlaying) //if it doesn't play animation
        {
            Effect();
        }
    }

    //播放当前动画动作
    public void Effect()
    {
        Effect(curMotion += 1);
    }

    //指定动作播放  idx 动作索引
    public void Effect(int idx)
    {
        // An index past the end wraps to 0: with three motions and curMotion 2, Effect() passes 3
        // and clip 0 plays.
        curMotion = (idx >= motions.Length ? 0 : idx);

        // A blank name plays nothing and leaves the audio as it is, but curMotion still points at
        // it, so the next advance moves past it.
        if (motions[curMotion].Trim() == "")
        {
            return;
        }
        //放入动画方法
        aniModel.GetComponent<Animation>().CrossFade(motions[curMotion]);
        //特效和动作同名
        if (effectAudios != null && effectAudios.Length > 0)
        {
            foreach (var effectAudio in effectAudios)
            {
                if (effectAudio.gameObject.name == motions[curMotion])
                {
                    effectAudio.Play();
                }
                else
                {
                    effectAudio.Stop();
                }
            }
        }
    }

    //如果动作后面播放音乐  使用这个方法 动画 音频同名播放  否则使用上面的方法
    public void EffectTwo()
    {
        Effect(++curMotion);
    }
}
