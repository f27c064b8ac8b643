/*
 * Holds the three login fields, each marked Required so that form validation rejects a missing
 * one. Every setter raises PropertyChanged on each assignment, even when the value is the same, so
 * a bound login form always refreshes.
 */
using System.ComponentModel.DataAnnotations;

namespace Obmevan.SmartSuite.Models
{
    /// <summary>
    /// Account, user name and password typed on the login pages.
    /// </summary>
    public class UserCredentials : BaseModel
    {
        private string _domain;
        private string _username;
        private string _password;

        [Required]
        public string Domain
        {
            get => _domain;
            set { _domain = value; OnPropertyChanged(); }
        }

        [Required]
        public string Username
        {
            get => _username;
            set { _username = value; OnPropertyChanged(); }
        }

        [Required]
        public string Password
        {
            get => _password;
            set { _password = value; OnPropertyChanged(); }
        }
    }
}
