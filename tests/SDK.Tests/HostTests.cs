/*
 * Checks that the device id is not empty, is the same on two calls, and that the system clock
 * check passes.
 */
using UserDataManagement;
using Xunit;

namespace SDK.Tests
{
    public class HostTests
    {
        [Fact]
        public void DeviceIdIsStableAndClockCheckPasses()
        {
            string id = UserData.GetUniqueDeviceId();
            Assert.False(string.IsNullOrEmpty(id));
            Assert.Equal(id, UserData.GetUniqueDeviceId());
            Assert.True(UserData.Data.VerifySystemDateAndTime());
        }
    }
}
