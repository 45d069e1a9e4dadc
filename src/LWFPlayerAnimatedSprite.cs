/*
 * Update advances a frame counter on a fixed tick while isPlaying is set, and NextFrame decides at
 * the end of each pass whether to wrap or to stop and report. Play and Stop reset the shared
 * counters and mark the component as controlled, which keeps Start from overriding an earlier
 * call. Animation names get stable indexes in the order they are first played, and the completion
 * callback receives those indexes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 播放一段LWF动画的组件（人物身体/头/脸、宠物、倒计时数字都用它）。
/// 动画按帧推进：每 tickRate 秒走一帧，一段动画 frameCount 帧。循环动画播完回到第一帧继续；
/// 不循环的动画播到最后一帧停住，并调用 animationCompleteDelegate。
/// 这里没有美术资源，只保存播放状态（当前动画名、帧、是否播放、是否循环、透明度、替换的贴图），不做绘制。
/// LWF 用物体上的 MeshRenderer 绘制（人物各层的前后顺序就是它的 sortingOrder）。
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class LWFPlayerAnimatedSprite : MonoBehaviour {

	/// <summary>
	/// 动画播完的回调。animationIndex：播完的动画在本组件里的编号（第一次播放某个动画名时分配，从0开始）；
	/// playCount：这段动画从开始到现在完整播了几遍。
	/// </summary>
	public delegate void AnimationCompleteDelegate(int animationIndex, int playCount);

	public AnimationCompleteDelegate animationCompleteDelegate;

	//每帧的时间（秒）
	public float tickRate = 1f / 30f;
	//一段动画的帧数（没有美术数据，所有动画用同一默认长度）
	public int frameCount = 30;
	//开始时自动播放
	public bool playOnStart = true;

	//当前动画名（LWF里的标签），空表示整段动画
	private string animationName = string.Empty;
	//是否循环
	[SerializeField]
	private bool isLoop = true;
	private bool isPlaying;
	//Start 之前已经被 Play/Stop 控制过，就不再自动播放
	private bool isControlled;
	private int currentFrame;
	private int playCount;
	/// <summary>
	/// Seconds carried over toward the next frame; keeping the remainder instead of zeroing it
	/// holds the rate steady when deltaTime is not a multiple of tickRate.
	/// </summary>
	private float tickTime;
	private float opacity = 1f;
	private List<string> animationNames = new List<string>();
	//替换的贴图：槽位名 -> 贴图
	private Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

	void Start () {
		if(playOnStart && !isControlled){
			Play();
		}
	}

	void Update () {
		if(!isPlaying){
			return;
		}
		tickTime += Time.deltaTime;
		// tickRate 不大于0时按一帧走一帧
		float step = tickRate > 0 ? tickRate : Time.deltaTime;
		// Catches up several frames after a long frame: with tickRate 1/30 and deltaTime 0.1,
		// three frames run. The isPlaying check ends the loop once a non-looping animation stops
		// partway, and step > 0 stops it spinning when deltaTime is zero.
		while(isPlaying && step > 0 && tickTime >= step){
			tickTime -= step;
			NextFrame();
		}
	}

	private void NextFrame(){
		currentFrame++;
		// With frameCount 30 the frames are 0..29; stepping past 29 counts one finished pass.
		if(currentFrame < frameCount){
			return;
		}
		playCount++;
		if(isLoop){
			currentFrame = 0;
		}
		else{
			currentFrame = frameCount - 1;
			isPlaying = false;
			if(animationCompleteDelegate != null){
				animationCompleteDelegate(GetAnimationIndex(animationName), playCount);
			}
		}
	}

	/// <summary>
	/// Indexes are list positions and names are only appended, so an index never changes once
	/// assigned.
	/// </summary>
	private int GetAnimationIndex(string name){
		int index = animationNames.IndexOf(name);
		if(index < 0){
			animationNames.Add(name);
			index = animationNames.Count - 1;
		}
		return index;
	}

	/// <summary>
	/// 从第一帧开始播放当前动画
	/// </summary>
	public void Play(){
		isControlled = true;
		currentFrame = 0;
		playCount = 0;
		tickTime = 0;
		isPlaying = true;
		GetAnimationIndex(animationName);
	}

	/// <summary>
	/// 切换到指定动画并从头播放
	/// </summary>
	public void Play(string name, bool loop){
		animationName = name;
		isLoop = loop;
		Play();
	}

	/// <summary>
	/// 停止播放并回到第一帧，不调用播完回调
	/// </summary>
	public void Stop(){
		isControlled = true;
		isPlaying = false;
		currentFrame = 0;
		tickTime = 0;
	}

	public void SetTickRate(float rate){
		tickRate = rate;
	}

	/// <summary>
	/// 整体透明度 0~1
	/// </summary>
	public float Opacity{
		get{ return opacity; }
		set{ opacity = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// 替换动画里某个槽位（身体、衣服、帽子...）用的贴图，null 表示去掉
	/// </summary>
	public void ReplaceTexture(string slotName, Texture2D texture){
		if(texture == null){
			textures.Remove(slotName);
		}
		else{
			textures[slotName] = texture;
		}
	}

}
