/*
 * Bundles an isRegistered flag, a driver and a list of registrations. The constructor fills Driver
 * and Registers, so neither starts null.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class RegisterViewModel
    {
        public bool isRegistered { get; set; }
        public MstDriverModel Driver { get; set; }
        public IEnumerable<RegisterModel> Registers { get; set; }
        public RegisterViewModel()
        {
            Driver = new MstDriverModel();
            Registers = new List<RegisterModel>();
        }
    }
}
