/*
 * Stores one setting as a string value under a byte primary key, so the table holds at most 256
 * settings; Update replaces only the value.
 */
using System.ComponentModel.DataAnnotations;

namespace Sellerix.Notification.Data.Models
{
    public class NotificationSetting
    {
        [Key]
        public byte Key { get; set; }

        public string Value { get; set; }

        public NotificationSetting()
        {
        }

        public NotificationSetting(byte key, string value)
        {
            Key = key;
            Value = value;
        }

        public void Update(string value)
        {
            Value = value;
        }
    }
}
