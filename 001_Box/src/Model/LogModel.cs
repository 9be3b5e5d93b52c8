/*
 * Plain data holders with public setters. ReportEventArg carries a ReportData, holding a 16-bit
 * code and two text parameters, to event handlers. TransferData1 holds a transfer's instance,
 * command and local file, and TransferData2 holds its progress figures, all kept as strings.
 */
using System;

namespace Box.Model
{
    public class ReportEventArg : EventArgs
    {
        public ReportEventArg()
        {

        }

        public ReportData Data { get; set; }
    }

    public class ReportData
    {
        public UInt16 Code { get; set; }
        public String Param1 { get; set; }
        public String Param2 { get; set; }

        public ReportData()
        {
        }
    }


    public class TransferData1
    {
        public String Instance_id { get; set; }
        public String Command { get; set; }
        public String Local_file { get; set; }

        public TransferData1()
        {
        }
    }

    public class TransferData2
    {
        public String Progress { get; set; }
        public String Elapsed { get; set; }
        public String Left { get; set; }
        public String Speed { get; set; }

        public TransferData2()
        {
        }
    }
}
