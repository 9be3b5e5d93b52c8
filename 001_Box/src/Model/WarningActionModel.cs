/*
 * Data contract binding the serialized names action and err_code to two integer properties, both
 * marked Order 0.
 */
using System;
using System.Windows;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Box.Model
{
    [DataContract]
    public class WarningActionModel
    {
        [DataMember(Name = "action", Order = 0)]
        public int Action { get; set; }
        [DataMember(Name = "err_code", Order = 0)]
        public int ErrCode { get; set; }
    }
}
