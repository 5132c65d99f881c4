// Stand-in for the licence dongle library AutoScaleEncryptDogMtd (a USB key read through the vendor's driver).
// Here no dongle is ever attached: EncryptDog is the key as the program sees it when none is plugged in
// (sign-in refused, no expiry date, no factory-test licence, no exempt machines), and AutoScaleEncrypt runs the
// library's check sequence over it, so the program's own handlers see a refusal. Nothing lets a check pass.
using System;
using System.Timers;

namespace AutoScaleEncryptDogMtd
{
    public delegate void DogEventHandler(object obj);

    /// <summary>加密狗: the dongle itself (none attached)</summary>
    public class EncryptDog
    {
        /// <summary>免检机器 (machine UUIDs exempt from the dongle): none.</summary>
        public static readonly string[] NBCodes = new string[0];

        /// <summary>登录加密狗: no dongle answers.</summary>
        public bool DogLogin() => false;

        /// <summary>厂内试机授权: none without a dongle.</summary>
        public bool CheckFactoryTest() => false;

        /// <summary>有效期验证: fails without a dongle.</summary>
        public bool CheckExpiryDate() => false;

        /// <summary>有效期: nothing to read without a dongle.</summary>
        public string GetExpiryDate() => string.Empty;
    }

    /// <summary>加密狗验证: the check sequence, raising one event per outcome; re-checks every interval (minutes).</summary>
    public class AutoScaleEncrypt
    {
        public event DogEventHandler DogLoginFailEvent, FactoryTestEvent, ExpDateCheckFailEvent, ExpDataPastEvent, DogCheckPassEvent, DoTimerDogCheckEvent;

        private readonly EncryptDog dog = new EncryptDog();
        private readonly Timer timer;

        public AutoScaleEncrypt(int interval)
        {
            timer = new Timer(Math.Max(1, interval) * 60000.0);
            timer.Elapsed += (s, e) => DoTimerDogCheckEvent?.Invoke(interval);
            timer.Start();
        }

        /// <summary>isAppStart: check at start-up (true) or before a run (false)</summary>
        public void AutoScaleEncryptDogCheck(bool isAppStart)
        {
            if (!dog.DogLogin())
                DogLoginFailEvent?.Invoke("dongle not found");
            else if (dog.CheckFactoryTest())
                FactoryTestEvent?.Invoke(true);
            else if (string.IsNullOrEmpty(dog.GetExpiryDate()))
                ExpDateCheckFailEvent?.Invoke("no expiry date");
            else if (!dog.CheckExpiryDate())
                ExpDataPastEvent?.Invoke(dog.GetExpiryDate());
            else
                DogCheckPassEvent?.Invoke(isAppStart);
        }

        public string GetExpiryDate() => dog.GetExpiryDate();

        public bool CheckFactoryTest() => dog.CheckFactoryTest();
    }
}
