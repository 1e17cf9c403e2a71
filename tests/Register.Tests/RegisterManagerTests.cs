using System;
using System.IO;
using Velrifen.TeacherSimple.Register.Helper;
using Xunit;

namespace Register.Tests
{
    /// <summary>
    /// The licence rules the start's gate and the activation dialog rest on. Codes come only from
    /// the module's own Create (the trial), for this machine or for a second machine identity.
    /// </summary>
    public class RegisterManagerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "register-" + Guid.NewGuid().ToString("N"));

        public RegisterManagerTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private RegisterManager Machine(string identity)
        {
            return new RegisterManager(identity, Path.Combine(dir, identity + ".dat"));
        }

        [Fact]
        public void RegisterCodeIsStableForThisMachine()
        {
            string code = new RegisterManager().GetRegisterCode();
            Assert.Matches("^[0-9A-F]{16}$", code);
            Assert.Equal(code, new RegisterManager().GetRegisterCode());
            Assert.NotEqual(Machine("pc-a").GetRegisterCode(), Machine("pc-b").GetRegisterCode());
        }

        [Fact]
        public void FreshInstallIsUnregisteredUntilTheTrialCodeIsSaved()
        {
            var manager = Machine("pc-a");
            DateTime dt;
            Assert.False(manager.IsRegistered(out dt));
            Assert.Equal(DateTime.MinValue, dt);

            DateTime trialEnd = DateTime.Now.AddDays(90).Date;
            DateTime? expiry;
            VerifyResult result;
            Assert.True(manager.TryRegistered(manager.Create(trialEnd), out expiry, out result, true));
            Assert.Equal(VerifyResult.Success, result);
            Assert.Equal(trialEnd, expiry);

            Assert.True(Machine("pc-a").IsRegistered(out dt));
            Assert.Equal(trialEnd, dt);
        }

        [Fact]
        public void RefusedCodesAreNotSaved()
        {
            var manager = Machine("pc-a");
            DateTime? expiry;
            VerifyResult result;
            string good = manager.Create(DateTime.Now.AddDays(10).Date);
            string altered = good.Substring(0, 20) + (good[20] == '0' ? '1' : '0') + good.Substring(21);
            foreach (string malformed in new[] { null, "", "not a code", good.Substring(1), altered })
            {
                Assert.False(manager.TryRegistered(malformed, out expiry, out result, true));
                Assert.Equal(VerifyResult.FormatError, result);
            }

            DateTime otherEnd = DateTime.Now.AddDays(30).Date;
            Assert.False(manager.TryRegistered(Machine("pc-b").Create(otherEnd), out expiry, out result, true));
            Assert.Equal(VerifyResult.NotLocal, result);

            DateTime yesterday = DateTime.Now.AddDays(-1).Date;
            Assert.False(manager.TryRegistered(manager.Create(yesterday), out expiry, out result, true));
            Assert.Equal(VerifyResult.Overdue, result);
            Assert.Equal(yesterday, expiry);

            DateTime dt;
            Assert.False(manager.IsRegistered(out dt));
        }

        [Fact]
        public void StoredRegistrationStopsCountingOnceExpiredOrMoved()
        {
            var manager = Machine("pc-a");
            DateTime yesterday = DateTime.Now.AddDays(-1).Date;
            File.WriteAllText(Path.Combine(dir, "pc-a.dat"), manager.Create(yesterday));
            DateTime dt;
            Assert.False(manager.IsRegistered(out dt));
            Assert.Equal(yesterday, dt);

            File.WriteAllText(Path.Combine(dir, "pc-b.dat"), manager.Create(DateTime.Now.AddDays(30).Date));
            Assert.False(Machine("pc-b").IsRegistered(out dt));
        }
    }
}
