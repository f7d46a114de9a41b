/*
 * Default event record: id 1, open, opening hour 8, expiry 24 * 60 * 60 = 86400.
 */
namespace VELDANIA.Database.Model
{
    public class EventModel
    {
        public int event_id = 1;
        public int open_hour = 8; // ressest theo ngay
        public long time_expired = 24 * 60 * 60;
        public int is_open = 1; // 0-> not open
        public string title = "VELDANIA Event";
    }
}
