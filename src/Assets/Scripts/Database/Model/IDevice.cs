using System.Collections.Generic;
using System.Threading.Tasks;

namespace Assets.Scripts.Database.Model
{
    /// <summary>
    /// Callbacks of the device record operations.
    /// </summary>
    public interface IDevice
    {
        void OnWriteDataStatus(Task task);

        void OnLeaderbroadLoaded(List<DeviceModel> list);

        void OnMyPositionFound(long position);

        void OnUpdateSucess();
    }
}
