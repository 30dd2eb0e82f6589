/*
 * Reads byte packets from a serial port and writes the attention and meditation values into a
 * Player. A requested port name is held in static newPort behind a semaphore; Update takes it,
 * closes any open port and opens the new one at 9600 baud. While bytes are waiting, readInput
 * appends them to a buffer, frames and checksums each packet, and parsePayload decodes its rows.
 * Awake keeps one persistent instance: a duplicate passes its Player to the survivor and destroys
 * itself, with dontClose keeping its OnDestroy from closing the shared port.
 */
using UnityEngine;
using System.IO.Ports;
using System.Collections.Generic;
using System.Threading;
using System;

public class ThinkGearController : MonoBehaviour
{

    /// <summary>
    /// Receives the attention and meditation values; a later duplicate's Awake replaces it on the
    /// surviving instance.
    /// </summary>
    public Player test;
    public string COM;

    /// <summary>
    /// Static, so GetActPortName and IsReceiving work without an instance and every instance shares
    /// one port.
    /// </summary>
    private static SerialPort serialPort;
    private short blinkLimit = DEF_BLINK_LIMIT;
    private List<string> portsNames = new List<string>();
    /// <summary>
    /// A larger length byte marks a corrupt header, which is dropped.
    /// </summary>
    const short MAX_VALUE_PLENGTH = 169;
    const short BLINK_WAITING = 100;
    const short DEF_BLINK_LIMIT = 800;
    const byte SYNC = 0xAA;
    const byte EXCODE = 0x55;
    const byte POOR_SIGNAL = 2;
    const byte ATTENTION_CODE = 4;
    const byte MEDITATION_CODE = 5;
    const byte RAW_MARKER = 7;
    const byte _16BIT_RAW = 128;
    const byte ASIC_EEG_POWER = 131;
    const int RAW_WAITING = 10;

    short portIndex;
    string defaultPort;
    /// <summary>
    /// Received bytes not yet consumed; an incomplete packet stays here until a later readInput
    /// call.
    /// </summary>
    List<byte> data = new List<byte>();
    int[] oldValues = new int[8];
    byte code;
    bool paused;
    short blinkCounter;
    short rawCounter;
    /// <summary>
    /// Pending port name; null means no change is requested.
    /// </summary>
    private static string newPort = null;
    private static Semaphore sem = new Semaphore(1,1);
	private static ThinkGearController mindWaveInstance = null;
	/// <summary>
	/// Set by a duplicate's Awake so that its OnDestroy leaves the semaphore and port open, then
	/// reset there.
	/// </summary>
	private static bool dontClose = false;

    private void OnLevelWasLoaded(int level)
    {
        // Only COM changes here; the persistent object runs Start once, so no reconnect happens
        // until SetPort is called.
        COM = GameObject.FindGameObjectWithTag("COM").GetComponent<ComScript>().selectedPort;
    }

    public void OnHeadsetConnectionRequest(string portName)
    {
        // The open port closes now; the new one is opened on the next Update.
        OnHeadsetDisconnectionRequest();
        SetPort(portName);
    }

    public void OnHeadsetDisconnectionRequest()
    {
        Close();
    }

    public static string GetActPortName()
    {
        if (IsReceiving())
        {
            return serialPort.PortName;
        }
        return null;
    }

    public static bool IsReceiving()
    {
        return serialPort != null && serialPort.IsOpen;
    }

    // Use this for initialization
    void Start()
    {
        newPort = COM;
        paused = false;
        serialPort = null;
    }

    void Awake()
	{
        newPort = COM;
		DontDestroyOnLoad(this.gameObject);
		if(mindWaveInstance == null)
		{
			mindWaveInstance = this;
		}
		else
		{
			dontClose = true;
			mindWaveInstance.test = test;
            Destroy(this.gameObject);
		}
	}

	void OnDestroy()
	{
		if(!dontClose)
		{
			sem.Close();
			Close();
		}
		else
		{
			dontClose = false;
		}
	}

    /// <summary>
    /// serialPort stays non-null after closing, which is why IsReceiving also checks IsOpen.
    /// </summary>
    void Close()
    {
        if (serialPort != null)
        {
            serialPort.Close();
            TriggerEvent("OnHeadsetDisconnected", 0);
        }
    }

    public static void SetPort(string port)
    {
        sem.WaitOne();
        newPort = port;
        sem.Release();
    }

    public void SetPause(bool pause)
    {
        paused = pause;
    }

    /// <summary>
    /// Take-and-clear, so each requested port is opened by only one Update.
    /// </summary>
    private string GetPort()
    {
        sem.WaitOne();
        String port = newPort;
        newPort = null;
        sem.Release();
        return port;
    }

    // Update is called once per frame
    void Update()
    {
        String port = GetPort();
        if (port != null)
        {
            Debug.Log(port);
            Close();
            serialPort = new SerialPort(port, 9600);
            try
            {
                serialPort.Open();
            }
            catch (Exception)
            {
                // If Open throws, nothing is read until another port is requested.
                serialPort = null;
            }
        }

        // While paused, incoming bytes wait in the port's own buffer rather than being dropped.
        if (!paused && serialPort != null && serialPort.IsOpen && serialPort.BytesToRead > 0)
        {
            readInput();
        }
    }

    private void readInput()
    {
        byte[] bytes = new byte[serialPort.BytesToRead];
        serialPort.Read(bytes, 0, bytes.Length);
        data.AddRange(bytes);
        int dataIndex = 0;
        while (dataIndex < data.Count)
        {
            bool ignore = false;
            for (int i = 0; i < 2; i++)
            {
                // A packet must start with two SYNC bytes; on any other byte everything scanned so
                // far is dropped and the scan restarts at the new front. A read that ends here waits
                // for more bytes.
                if (dataIndex == data.Count)
                {
                    return;
                }
                if (data[dataIndex++] != SYNC)
                {
                    ignore = true;
                    break;
                }
            }
            if (ignore)
            {
                data.RemoveRange(0, dataIndex);
                dataIndex = 0;
                continue;
            }
            byte plength;
            do
            {
                if (dataIndex == data.Count)
                {
                    return;
                }
                // Extra SYNC bytes are skipped, so the first other byte is the length: AA AA AA 04
                // gives plength 4.
                plength = data[dataIndex++];
            } while (plength == SYNC);
            if (plength > MAX_VALUE_PLENGTH)
            {
                data.RemoveRange(0, dataIndex);
                dataIndex = 0;
                continue;
            }

            // The checksum sits at dataIndex + plength and must already be in the buffer;
            // otherwise the packet stays for the next call.
            if (dataIndex + plength >= data.Count)
            {
                break;
            }

            // The checksum is the low byte of the payload sum, inverted: a payload 02 00 sums to
            // 2, giving 0xFD.
            int checksum = 0;
            for (int i = dataIndex; i < plength + dataIndex; i++)
            {
                checksum += data[i];
            }
            checksum &= 0xFF;
            checksum = ~checksum & 0xFF;

            if (data[plength + dataIndex] != checksum)
            {
                // A failed check drops the header, payload and checksum together.
                data.RemoveRange(0, plength + dataIndex + 1);
                dataIndex = 0;
                continue;
            }

            parsePayload(dataIndex, plength);
            dataIndex += plength + 1;
            data.RemoveRange(0, dataIndex);
            dataIndex = 0;
        }
    }

    void parsePayload(int index, int pLength)
    {
        // Each row is optional EXCODE bytes, a code, a length byte for codes 0x80 and up, then the
        // value bytes.
        int payloadIndex = 0;
        while (payloadIndex < pLength)
        {
            while (data[index + payloadIndex] == EXCODE) payloadIndex++;
            code = data[index + payloadIndex++];
            byte vLength;
            if (code >= 0x80)
            {
                vLength = data[index + payloadIndex++];
            }
            else
            {
                // Codes below 0x80 carry exactly one value byte.
                vLength = 1;
            }

            switch (code)
            {
                
                case _16BIT_RAW:
                    // Counter values 1 to 9 skip the sample, so only every tenth raw sample is
                    // examined.
                    if (++rawCounter < RAW_WAITING) break;
                    rawCounter = 0;
                    // Big-endian two's complement: bytes FF FE give 65534, adjusted to -2.
                    int raw = (data[index + payloadIndex] & 0xFF) * 256 + (data[index + payloadIndex + 1] & 0xFF);
                    if (raw >= 32768) raw -= 65536;
                    // After a sample beyond ±blinkLimit, the next BLINK_WAITING examined samples
                    // cannot rearm the countdown.
                    if (blinkCounter > 0) blinkCounter--;
                    if (blinkCounter < 1 && (raw > blinkLimit || raw < -1 * blinkLimit))
                    {
                        blinkCounter = BLINK_WAITING;
                    }
                    break;
                case ASIC_EEG_POWER:
                    int[] eeg = new int[8];
                    for (int i = 0; i < eeg.Length; i++)
                    {
                        // Eight values of three big-endian bytes each; for example, 00 01 00 gives
                        // 256.
                        eeg[i] = (data[index+payloadIndex+(i*3)]&0xFF)*65536 + (data[index+payloadIndex+(i*3)+1]&0xFF)*256 + (data[index+payloadIndex+(i*3)+2]&0xFF);
                    }
                    // Each pass picks the largest remaining value, with the lowest index winning
                    // ties, and marks it -1, so values are visited from largest to smallest. p
                    // starts at 90 for the largest and moves 5 with the change from oldValues.
                    for (int i = 0; i < eeg.Length; i++)
                    {
                        int max = -1;
                        int maxIndex = -1;
                        for (int j = 0; j < eeg.Length; j++)
                        {
                            if (eeg[j] > max)
                            {
                                max = eeg[j];
                                maxIndex = j;
                            }
                        }
                        int p = RAW_WAITING * (9 - i);
                        if (oldValues[maxIndex] > eeg[maxIndex]) {
                            p -= 5;
                        }else if (oldValues[maxIndex] < eeg[maxIndex]) {
                            p += 5;
                        }
                        oldValues[maxIndex] = eeg[maxIndex];
                        eeg[maxIndex] = -1;
                    }
                    break;
                default:
                    if (code < 0x80)
                    {
                        // The single value byte, read as 0 to 255.
                        int val = data[index + payloadIndex] & 0xFF;
                        switch (code)
                        {
                            case POOR_SIGNAL:
                                TriggerEvent("OnHeadsetPoorReceived", val);
                                break;
                            case ATTENTION_CODE:
                                TriggerEvent("OnHeadsetAttentionReceived", val);
                                break;
                            case MEDITATION_CODE:
                                TriggerEvent("OnHeadsetMeditationReceived", val);
                                break;
                        }
                    }
                    break;
                
            }
            // Moves past the value bytes to the next row; codes with no case here are skipped by
            // this step alone.
            payloadIndex += vLength;
        }
    }

    /// <summary>
    /// Only attention and meditation change the Player; every other event name is ignored.
    /// </summary>
    private void TriggerEvent(string eventName, float parameter)
    {
        if (eventName.Equals("OnHeadsetAttentionReceived"))
        {
            test.concentration = parameter;
        }
        else if (eventName.Equals("OnHeadsetMeditationReceived"))
        {
            test.meditation = parameter;
        }
    }
}
