/*
 * Singleton that plays background music, sound effects and recorded voice from a pool of up to 10
 * AudioSources cloned from sourceAudio. One pooled source becomes the looping background source.
 * The others are claimed when disabled and are disabled again by a coroutine shortly after their
 * clip ends, which returns them to the pool. The volume and enable setters apply settings to the
 * pool. Voice playback lowers the other sounds and restores them when the voice ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundHelper : MonoBehaviour {

	private static SoundHelper self = null;
	public static SoundHelper Self{
		get{
			return self;
		}
	}

	private AudioListener listener;
	[SerializeField]
	private AudioSource sourceAudio;
	private GameObject backSound;
	private AudioSource backSource;
	private bool backSoundEnable = true;
	private bool otherSoundEnable = true;

	/// <summary>
	/// Turns an existing background source on or off. If none exists yet, enabling starts the
	/// music.
	/// </summary>
	public bool BackSoundEnable {
		set {
			backSoundEnable = value;
			if(backSource!=null){
				backSource.enabled=value;
			} else {
				if(backSoundEnable) PlayBackSound();
			}
		}
	}
	/// <summary>
	/// Only affects later one-shot calls. Looping requests bypass this flag.
	/// </summary>
	public bool OtherSoundEnable {
		set {
			otherSoundEnable = value;
		}
	}

	private List<AudioSource> allAudio =new List<AudioSource>();
	private float soundValBack=1;
	private float soundValOther=1;
	public float SoundValBack {
		set {
			soundValBack=value;
			if(backSource!=null){
				backSource.volume=soundValBack;
			}
		}
	}
	/// <summary>
	/// Applies to every pooled source except the background source.
	/// </summary>
	public float SoundValOther {
		set {
			soundValOther=value;
			foreach(AudioSource ad in allAudio){
				if(ad!=backSource){
					ad.volume=soundValOther;
				}
			}
		}
	}

	void Awake () {
		if (self == null) {
			self = this;
		}
		foreach(AudioSource ad in allAudio){
			ad.enabled=false;
		}
	}

	/// <summary>
	/// 根据设置初始化背景音和音效的开关及音量
	/// </summary>
	public void Init(GameSet gset){
		// The flags are set directly without their setters, so music is neither started nor
		// stopped here. Volumes come in as 0 to 100, so 80 becomes 0.8.
		backSoundEnable=(gset.MusicMute==0);
		otherSoundEnable=(gset.SountMute==0);
		SoundValBack=gset.MusicVoice/100f;
		SoundValOther=gset.SoundVoice/100f;
	}
	/// <summary>
	/// 播放非循环音效
	/// </summary>
	/// <param name="name">播放声音名称，会自动补"Sound/"头和"_1"等尾巴，只需要传入"Sound/"头之后，"_1"之前的部分</param>
	public void PlaySound(string name){
		PlaySound(name,false);
	}
	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name="name">播放声音名称，会自动补"Sound/"头和"_1"等尾巴，只需要传入"Sound/"头之后，"_1"之前的部分</param>
	/// <param name="isloop">是否循环，false表示不循环</param>
	public AudioSource PlaySound(string name,bool isloop){
		// Looping requests pass even when effects are off, which lets background music start.
		if(!isloop && !otherSoundEnable)return null;
		AudioClip clip=ResHelper.Self.LoadSound(name);
		if(clip!=null){
			AudioSource source=null;
			foreach(AudioSource ad in allAudio){
				if(!ad.enabled&&ad!=backSource){
					source=ad;
					break;
				}
			}
			// The pool is capped at 10. When every source is busy, the sound is dropped and null
			// is returned.
			if(source==null&&allAudio.Count<10){
				source=Instantiate(sourceAudio) as AudioSource;
				allAudio.Add(source);
				source.transform.parent=transform;
			}
			if(source!=null){
				source.enabled=true;
				source.clip=clip;
				source.Play();
				source.loop=isloop;
				source.volume=soundValOther;
				if(!isloop){
					// The source is disabled 0.1 seconds after the clip ends, which frees it for
					// reuse.
					StartCoroutine(enabledSource(source,clip.length+0.1f));
				}
			}
			return source;
		}
		return null;
	}
	/// <summary>
	/// 播放背景循环音乐
	/// </summary>
	public void PlayBackSound(){
		if (!backSoundEnable)
			return;
		int sceneIndex = UIManage.Self.CurrScene;
		// Scene 0 uses "back", and every other scene uses "back2".
		string currSoundName = sceneIndex == 0 ? "back" : "back2";
		if (backSound == null) {
			AudioSource source=PlaySound(currSoundName,true);
			if(source==null)return;
			// Starts silent so that SetBackSound below can fade it in.
			source.volume=0;
			backSource = source;
			backSound = source.gameObject;
		} else {
			var comSource = backSound.GetComponent<AudioSource> ();
			if(comSource.clip!=null)
			if(comSource.clip.name==currSoundName){
				return;
			}
			AudioClip clip=ResHelper.Self.LoadSound (currSoundName);
			if(clip==null)return;
			
			comSource.enabled = false;
			comSource.clip = clip;
			comSource.enabled = true;
		}
		// Fades over one second to a scene factor times soundValBack. For example, soundValBack
		// 0.5 in a scene other than 0 ends at 0.15.
		float volForScene = sceneIndex == 0 ? 0.8f : 0.3f;
		SetBackSound (volForScene, 1.0f);
	}
	/// <summary>
	/// 改变背景音量
	/// </summary>
	/// <param name="to">改变到的值，乘以声音配置决定背景声音大小，1对应配置中的1.全声音大小为SoundValBack*to</param>
	/// <param name="tm">淡入淡出时间</param>
	public void SetBackSound(float to,float tm){
		if (!backSoundEnable)
			return;
		if(backSound!=null){
			TweenVolume.Begin(backSound, tm, soundValBack*to);
		}
	}
	public void SoundOtherBegin(){
		foreach(AudioSource ad in allAudio){
			if(ad!=backSource){
				// Lowers every source, background included, to a tenth of its setting.
				ad.volume=soundValOther*0.1f;
			}else {
				ad.volume=soundValBack*0.1f;
			}
		}
	}
	/// <summary>
	/// Restores effects to full volume and sets the background to val times its setting.
	/// </summary>
	public void SoundOtherEnd(float val){
		foreach(AudioSource ad in allAudio){
			if(ad!=backSource){
				ad.volume=soundValOther;
			} else {
				ad.volume=soundValBack*val;
			}
		}
	}
	
	/// <summary>
	/// 播放用户录音播报，并且进行声音渐变处理
	/// </summary>
	/// <param name="data">录音数据</param>
	public void PlaySound(byte[] data,bool isloop){
		AudioClip clip=RecordSound.byte2AudioClip(data);
		if(clip!=null){
			AudioSource source=null;
			foreach(AudioSource ad in allAudio){
				if(!ad.enabled&&ad!=backSource){
					source=ad;
					break;
				}
			}
			if(source==null&&allAudio.Count<10){
				source=Instantiate(sourceAudio) as AudioSource;
				allAudio.Add(source);
				source.transform.parent=transform;
			}
			if(source!=null){
				Self.SoundOtherBegin();
				source.enabled=true;
				source.clip=clip;
				// Voice plays at twice the effect volume while the other sources stay at a tenth.
				source.volume=soundValOther*2;
				source.Play();
				source.loop=isloop;
				if(!isloop){
					// After playback the clip is cleared from the source, and playEnd restores
					// volumes with the background at 0.3.
					StartCoroutine(enabledSource(source,clip.length+0.1f,true));
					StartCoroutine(playEnd(clip.length));
				}
			}
		}
	}
	IEnumerator playEnd(float time){
		yield return new WaitForSeconds(time);
		Self.SoundOtherEnd(0.3f);
	}

	IEnumerator enabledSource(AudioSource ad,float time){
		yield return new WaitForSeconds(time);
		ad.enabled=false;
	}
	IEnumerator enabledSource(AudioSource ad,float time,bool DestoryClip){
		yield return new WaitForSeconds(time);
		ad.enabled=false;
		if(DestoryClip)ad.clip=null;
	}
	
	/// <summary>
	/// Picks a sound index for the operation. A discard or hu uses the tile value, chi uses 51,
	/// peng 52, gang 53, pizi 54 when pai is 5 and otherwise 56, and laizi gang 55. The file name
	/// is then "1_{sid}_0_{idx}", so sid 3 with peng plays "1_2_0_52". PlaySound adds the _n
	/// variants.
	/// </summary>
	public void PlayOper(byte playerIndex, PaiOper oper,byte pai){
		int idx=0;
		int sid=Desk.Players[playerIndex].SoundID;
		switch(oper){
		case PaiOper.OPER_CHUPAI:
			idx=pai;
			break;
		case PaiOper.OPER_CHI_L:
		case PaiOper.OPER_CHI_M:
		case PaiOper.OPER_CHI_R:
			idx=51;
			break;
		case PaiOper.OPER_PENG:
			idx=52;
			break;
		case PaiOper.OPER_MGANG:
		case PaiOper.OPER_BGANG:
		case PaiOper.OPER_AGANG:
			idx=53;
			break;
		case PaiOper.OPER_PIZI:
			if(pai==5){
				idx=54;
			} else {
				idx=56;
			}
			break;
		case PaiOper.OPER_LAIZIG:
			idx=55;
			break;
		case PaiOper.OPER_HU:
			idx=pai;
			break;
		}
		// The two checks run in sequence, so 7 becomes 6 and 3 becomes 2, while other ids are left
		// unchanged.
		if(sid==7){
			sid--;
		}
		if(sid==3){
			sid--;
		}
		string fileName=string.Format("1_{0}_0_{1}",sid,idx);
		PlaySound(fileName,false);
	}
}
