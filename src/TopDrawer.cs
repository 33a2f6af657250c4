using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
#if UNITY_5_4_OR_NEWER
using UnityEngine.SceneManagement;
#endif
using UnityEngine;

public class TopDrawer : Widget
{
    [Serializable]
    public class PhoneNumberInfo
    {
        public string number;
        public int numberOfRings = 1;
        public AudioClip responeClip;
        public AudioClip callEndedClip;
        public int numberOfResponseRepeats;
        public bool isWargameEnding;
        public bool isLoopingResponse;
        public bool isEndingLooping;
        public string subtitle;
    }

    public static string DialedNumbersKey = "DialedNumbers";

    public AudioClip dialToneSound;
    public AudioClip hangUpSound;
    public AudioClip ringingSound;
    public AudioClip modemHandshakeSound;
    public GameObject[] phoneKeys;
    public PhoneNumberInfo[] phoneNumbers;

    public bool IsReceiverOnCoupler { get; private set; }
    public SlotForHoldable couplerSlot;
    public Transform hammerPryPos;

    [SerializeField]
    private GameObject hiddenDrawer;

    private Receiver receiver;
    private DtmfPlayer dtmf;

    private readonly StringBuilder dialedNumber = new StringBuilder(10);
    private readonly Dictionary<string, PhoneNumberInfo> phoneBook = new Dictionary<string, PhoneNumberInfo>();

    private PhoneState phoneState;
    private float dialtoneTimeout;

    private bool isCouplerRevealed;
    private bool isConnectingToModem;

    protected override void Start()
    {
        dialtoneTimeout = float.MaxValue;
        receiver = Game.instance.topDrawerReceiverWidget;
        dtmf = receiver.GetComponentInChildren<DtmfPlayer>();

        foreach (GameObject keyObj in phoneKeys)
        {
            TopDrawerPhoneKey key = keyObj.AddComponent<TopDrawerPhoneKey>();
            key.drawer = this;
        }

        for (int i = 0; i < phoneNumbers.Length; i++)
        {
            phoneBook.Add(phoneNumbers[i].number, phoneNumbers[i]);
        }

        phoneState = PhoneState.Idle;
    }

    private void Update()
    {
        if (phoneState == PhoneState.DialTone ||
            phoneState == PhoneState.DialingNumber)
        {
            // Due to the way our invalid number works, the player may LooP backwards here, so just check >
            if (Time.time > dialtoneTimeout)
            {
                // Respond to offhook. Effectively a major "modem noises" Easter egg
                StartCoroutine(OnPhoneNumberEntered(phoneBook["offhook"]));
            }
        }
    }

    protected override void OnRestartBegin()
    {
        hiddenDrawer.SetActive(false);
        base.OnRestartBegin();
    }

    protected override void OnRestartEnd()
    {
        hiddenDrawer.SetActive(true);
        dtmf.Stop();
        receiver.audioSource.Stop();
        audioSource.Stop();
        phoneState = PhoneState.Idle;
        dialtoneTimeout = float.MaxValue;
        Game.instance.topDrawerReceiverWidget.OnDrawerClosed();
        isCouplerRevealed = false;
        IsReceiverOnCoupler = false;
        dialedNumber.Remove(0, dialedNumber.Length);
    }

    protected override void OnRevealBegin()
    {
        hiddenDrawer.SetActive(false);
        Game.instance.topDrawerReceiverWidget.Reveal();
        this.GetComponentInChildren<MorseCodeBook>().Reveal();
        this.GetComponentInChildren<FloppyDisk>().Reveal();
    }

    protected override void OnRevealEnd()
    {
        hiddenDrawer.SetActive(true);
        base.OnRevealEnd();
    }

    protected override string GetRestartTrigger()
    {
        return isCouplerRevealed ? "Reset" : "ResetNoCoupler";
    }

    public override string GetRestartState()
    {
        return isCouplerRevealed ? "Reset" : "No_Coupler_Rest";
    }

    public void RevealCoupler()
    {
        if (isCouplerRevealed)
            return;

        TriggerAnimation("RevealCoupler", "Coupler_Reveal");
        isCouplerRevealed = true;
    }

    public override bool CanUse(UseContext context)
    {
        return false;
    }

    public override bool CanBeUsedByHeld(UseContext useContext)
    {
        return useContext.held is Hammer;
    }

    public void OnPhoneKey(TopDrawerPhoneKey key)
    {
        if (phoneState != PhoneState.DialTone && phoneState != PhoneState.DialingNumber)
            return;

        phoneState = PhoneState.DialingNumber;
        dialtoneTimeout = Time.time + 8;
        receiver.audioSource.Stop();

        dtmf.PlayDigit(key.digit);

        dialedNumber.Append(key.digit);
        Debug.LogFormat("Key pressed: {0} Current dialed number: {1}", key.digit, dialedNumber.ToString());

        string dialed = dialedNumber.ToString();
        if (dialed.Length == 1 || dialed.Length == 3 || dialed.Length == 6 || dialed.Length == 7 || dialed.Length == 10)
        {
            PhoneNumberInfo info;
            if (phoneBook.TryGetValue(dialed, out info))
            {
                StartCoroutine(OnPhoneNumberEntered(info));
            }
            else if (dialed.Length == 10)
            {
                StartCoroutine(OnPhoneNumberEntered(phoneBook["invalid"]));
            }
        }
    }

    private IEnumerator OnPhoneNumberEntered(PhoneNumberInfo phoneNumberInfo)
    {
        dialtoneTimeout = float.MaxValue;
        phoneState = PhoneState.Ringing;
        AudioClip phoneResponseClip = phoneNumberInfo.responeClip;
        int numberOfRings = phoneNumberInfo.numberOfRings;
        int numberOfResponses = phoneNumberInfo.numberOfResponseRepeats + 1;
        bool shouldLoop = phoneNumberInfo.isLoopingResponse;

        for (int i = 0; i < numberOfRings && phoneState == PhoneState.Ringing; i++)
        {
            receiver.audioSource.clip = ringingSound;
            receiver.audioSource.Play();
            yield return new WaitForSeconds(ringingSound.length);
        }

        if (phoneNumberInfo.number != "offhook" && phoneNumberInfo.number != "invalid")
        {
            string dialedNumbers = PlayerPrefs.GetString(DialedNumbersKey, string.Empty);
            List<string> numbers = string.IsNullOrEmpty(dialedNumbers) ? new List<string>() : dialedNumbers.Split(',').ToList();
            if (numbers.FindIndex((x) => x == phoneNumberInfo.number) == -1)
            {
                if (numbers.Count + 1 >= 10)
                {
                    Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_WARDIALING);
                }

                dialedNumbers = dialedNumbers + (dialedNumbers.Length > 0 ? "," : string.Empty) + phoneNumberInfo.number;
                PlayerPrefs.SetString(DialedNumbersKey, dialedNumbers);
            }

            if (phoneNumberInfo.number == "8675309")
            {
                // Jenny
                Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_CALL_JENNY);
            }

            if (phoneNumberInfo.number == "6529770")
            {
                // Sausage King 
                Game.instance.UnlockAchievement(SteamGame.Achievement.ACH_SAUSAGE_KING);
            }
        }

        if (phoneState == PhoneState.Ringing)
        {
            phoneState = PhoneState.Connected;
            receiver.audioSource.clip = phoneResponseClip;
            receiver.audioSource.loop = shouldLoop;
            if (shouldLoop)
            {
                // Let the player interrupt the voice line anytime
                Game.instance.SetSubtitleText(phoneNumberInfo.subtitle, 5);
                receiver.audioSource.Play();
                yield break;
            }

            isConnectingToModem = phoneNumberInfo.isWargameEnding;
            // Start of call audio
            for (int i = 0; i < numberOfResponses && phoneState == PhoneState.Connected; i++)
            {
                receiver.audioSource.Play();
                Game.instance.SetSubtitleText(phoneNumberInfo.subtitle, phoneResponseClip.length + .25f);
                yield return new WaitForSeconds(phoneResponseClip.length);

                if (phoneNumberInfo.isWargameEnding && IsReceiverOnCoupler)
                {
                    StartWargamesEnding();
                    yield break;
                }
            }

            // Automatically hang up after a bit
            yield return new WaitForSeconds(2f);

            if (phoneNumberInfo.callEndedClip)
            {
                // End of call audio played after line is hung up
                receiver.audioSource.clip = phoneNumberInfo.callEndedClip;
                receiver.audioSource.loop = phoneNumberInfo.isEndingLooping;
                receiver.audioSource.Play();
                yield return new WaitForSeconds(phoneNumberInfo.callEndedClip.length + 2);
            }
        }
    }

    public void ResetDialTone()
    {
        receiver.audioSource.clip = dialToneSound;
        receiver.audioSource.Play();
        phoneState = PhoneState.DialTone;
        receiver.audioSource.loop = false;
        isConnectingToModem = false;

        dialtoneTimeout = Time.time + 8f;
        dialedNumber.Remove(0, dialedNumber.Length);
    }

    public void OnReceiverPickUp()
    {
        if (!IsReceiverOnCoupler)
        {
            ResetDialTone();
        }
        IsReceiverOnCoupler = false;
    }

    public void OnReceiverPutDown(SlotForHoldable slot)
    {
        IsReceiverOnCoupler = slot == couplerSlot;
        dtmf.Stop();
        Game.instance.SetSubtitleText(string.Empty, 0.1f);
        if (IsReceiverOnCoupler)
        {
            if (isConnectingToModem)
            {
                Game.instance.topDrawerReceiverWidget.Lock();
            }
        }
        else
        {
            StopAllCoroutines();
            receiver.audioSource.loop = false;
            receiver.audioSource.Stop();
            dialtoneTimeout = float.MaxValue;
            audioSource.clip = hangUpSound;
            audioSource.volume = 0.2f;
            audioSource.Play();
            phoneState = PhoneState.Idle;
        }
    }

    public IEnumerator OnNegotiateHandshake()
    {
        receiver.audioSource.clip = modemHandshakeSound;
        receiver.audioSource.Play();
        yield return new WaitForSeconds(2f);
        receiver.audioSource.Stop();
    }

    private void StartWargamesEnding()
    {
        receiver.audioSource.Stop();
        dialtoneTimeout = float.MaxValue;
        phoneState = PhoneState.Idle;
        Game.instance.topDrawerReceiverWidget.Lock();
        Game.instance.SetModeEnding(Ending.Wargames);
    }

    private enum PhoneState
    {
        Idle,
        DialTone,
        DialingNumber,
        Ringing,
        Connected
    }
}
