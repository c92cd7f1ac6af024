/*
 * Records microphone audio into an AudioClip, packs it into compressed bytes, and rebuilds clips
 * from such bytes. BeginMicrophone runs a coroutine on MessageLogic.instance and reports the
 * outcome through a callback. EndMicrophone stops capture and hands off to SaveRecordAudio, which
 * puts a 14-byte header before the sample bytes and compresses the result. ReadAudioByFile and
 * byte2AudioClip reverse this. The btime and etime fields link the two microphone calls, so a
 * successful BeginMicrophone must come before EndMicrophone.
 */
using UnityEngine;
using System.Collections;

public class RecordSound
{
    private const int frequency = 11025;
    private const short ver = 1;
    /// <summary>
    /// Upper bound in seconds on both the capture buffer and the length saved by SaveRecordAudio.
    /// </summary>
    public static int maxTime = 10;

    public AudioClip RecordAudio;
    public BeginRecord_CallBack Event_BeginCallBack;
    private float btime;
    private float etime;

    // Last Sound 
    private string LastSoundName = "recordsound";
    public RecordSound(AudioSource au)
    {

    }

    public void BeginMicrophone(BeginRecord_CallBack callback)
    {
        // The callback fires later, from the coroutine, not before this call returns.
        MessageLogic.instance.StartCoroutine(IE_BeginMicrophone(callback));
    }

    IEnumerator IE_BeginMicrophone(BeginRecord_CallBack callback)
    {
        if (Microphone.devices.Length <= 0)
        {
            if (callback != null)
                callback(0);	//does not find device 
            yield break;
        }
        yield return Application.RequestUserAuthorization(UserAuthorization.Microphone);
        if (Application.HasUserAuthorization(UserAuthorization.Microphone))
        {
            // Non-looping capture into a buffer of maxTime seconds at 11025 Hz on the first device
            // found.
            RecordAudio = Microphone.Start(Microphone.devices[0], false, maxTime, frequency);
            btime = Time.time;
            if (callback != null)
                callback(10);	//successfuly 
        }
        else
        {
            if (callback != null)
                callback(1);	//without perssion 
        }
    }

    public byte[] EndMicrophone()
    {
        Microphone.End(Microphone.devices[0]);
        // SaveRecordAudio uses etime minus btime as the recorded length.
        etime = Time.time;

        return SaveRecordAudio();
    }

    public void PlayRecordAudio()
    {
    }

    public byte[] SaveRecordAudio()
    {
        if (RecordAudio != null)
        {
            float dtime = etime - btime;
            if (dtime > maxTime)
            {
                dtime = maxTime;
            }
            // Rounds the length up to whole seconds, so 3.2 s becomes len 3, then 4 because 3 <
            // 3.2.
            int len = (int)dtime;
            if (len < dtime)
                len++;
            // For 4 s of mono audio this reads 4 * 11025 = 44100 samples and gives 88200 bytes.
            byte[] data = AudioClip2byte(RecordAudio, len);
            byte[] head = soundhead2byte(len, data.Length);
            byte[] tdata = new byte[head.Length + data.Length];
            System.Array.Copy(head, 0, tdata, 0, head.Length);
            System.Array.Copy(data, 0, tdata, head.Length, data.Length);
            byte[] tdata2 = Zip.ZipDate(tdata);
            return tdata2;
        }
        return null;
    }

    public void ReadAudioByFile()
    {
        byte[] data = FileSDK.GetFileData(GameConfig.GameDataPath + LastSoundName + ".mp3");
        if (data != null)
        {
            // Expects the zipped header-plus-samples layout that SaveRecordAudio produces,
            // whatever the file extension.
            data = Zip.UnZipDate(data);
            RecordAudio = byte2AudioClip(data);
        }
    }

    public void ReadAudioByFile(string filename)
    {
        byte[] data = FileSDK.GetFileData(Application.persistentDataPath + "/" + filename + ".mp3");
        if (data != null)
        {
            data = Zip.UnZipDate(data);
            RecordAudio = byte2AudioClip(data);
        }
    }

    private byte[] float2byte(float[] data)
    {
        byte[] temp = new byte[data.Length * 2];
        byte[] buffer;
        int pos = 0;
        for (int i = 0; i < data.Length; i++)
        {
            buffer = System.BitConverter.GetBytes(data[i]);
            // Keeps only bytes 2 and 3 of each float, which on a little-endian machine are the
            // sign, exponent and top mantissa bits, halving the size.
            for (int j = 2; j < 4; j++)
            {
                temp[pos++] = buffer[j];
            }
        }
        return temp;
    }

    private static float[] byte2float(byte[] data)
    {
        int len = data.Length / 2;
        int pos = 0;
        byte[] buffer = new byte[4];
        float[] temp = new float[len];
        float tempvar;
        for (int i = 0; i < len; i++)
        {
            // Puts the two stored bytes back in the high positions and leaves bytes 0 and 1 at
            // zero, so each sample comes back with its low mantissa bits cleared.
            buffer[2] = data[i * 2];
            buffer[3] = data[i * 2 + 1];
            tempvar = System.BitConverter.ToSingle(buffer, 0);
            temp[pos++] = tempvar;
        }
        return temp;
    }

    private byte[] soundhead2byte(int len, int size)
    {
        //2/ver,4/time,4/freq,4/size  (14) 
        byte[] temp = new byte[14];
        // ver is a short, so it fills exactly the 2 bytes before the length field at offset 2.
        byte[] buffer = System.BitConverter.GetBytes(ver);
        byte[] buffer1 = System.BitConverter.GetBytes(len);
        byte[] buffer2 = System.BitConverter.GetBytes(frequency);
        byte[] buffer3 = System.BitConverter.GetBytes(size);

        System.Array.Copy(buffer, 0, temp, 0, buffer.Length);
        System.Array.Copy(buffer1, 0, temp, 2, buffer1.Length);
        System.Array.Copy(buffer2, 0, temp, 6, buffer2.Length);
        System.Array.Copy(buffer3, 0, temp, 10, buffer3.Length);

        return temp;
    }

    private static void byte2sound(byte[] data, ref short ver, ref int len, ref int freq, ref int size)
    {
        ver = System.BitConverter.ToInt16(data, 0);
        len = System.BitConverter.ToInt32(data, 2);
        freq = System.BitConverter.ToInt32(data, 6);
        size = System.BitConverter.ToInt32(data, 10);
    }

    private byte[] AudioClip2byte(AudioClip audio, int len)
    {
        Debug.Log("samples=" + audio.samples + " channels= " + audio.channels + "len=" + audio.length);
        float[] samples = new float[len * frequency * audio.channels];
        RecordAudio.GetData(samples, 0);
        return float2byte(samples);
    }

    public static AudioClip byte2AudioClip(byte[] data)
    {
        // The input must hold at least the 14 header bytes; the rest is sample data.
        byte[] tdata = new byte[data.Length - 14];
        int len = 0, size = 0, freq = 0;
        short ver = 0;
        byte2sound(data, ref ver, ref len, ref freq, ref size);
        System.Array.Copy(data, 14, tdata, 0, tdata.Length);
        // Always builds a mono clip of freq * len samples, whatever channel count was recorded.
        AudioClip aclip = AudioClip.Create("MySinoid", freq * len, 1, freq, false, false);
        float[] temp = byte2float(tdata);
        aclip.SetData(temp, 0);
        return aclip;
    }
}

public class ChatSoundInfo
{
    public int uid;
    public int site;
    public int autoplay;
    public string nick;
}
