/*
 * A saved account. The constructor stamps the current local time, and CompareTo orders accounts so
 * that a sort puts the most recent login first.
 */
using System;

namespace DigiBook.Entity
{
    /// <summary>
    /// A saved account; sorting puts the most recently used first.
    /// </summary>
    public class LoginInfoModel : IComparable<LoginInfoModel>
    {
        public LoginInfoModel(string userName, string password, string token)
        {
            UserName = userName;
            Password = password;
            Token = token;
            UpdateTime();
        }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string Token { get; set; }

        public DateTime LastLoginTime { get; set; }

        public void UpdateTime()
        {
            LastLoginTime = DateTime.Now;
        }

        public int CompareTo(LoginInfoModel other)
        {
            // The comparison is reversed. For example, this at 10:00 and other at 09:00 gives a
            // negative result, so this account sorts first. A null other throws.
            return other.LastLoginTime.CompareTo(LastLoginTime);
        }
    }
}
