/*
 * Holds one measurement record with a job number, symbol, value text and timestamp. A new record
 * starts unread and stamped with the current local time. Clone copies every field but IsRead, so a
 * clone always starts unread.
 */
using System;

namespace sollazo.Models.Models
{
    public class DataModel
    {
        public DataModel()
        {
            this.IsRead = false;
            this.Date = DateTime.Now;
        }
        public int Number { get; set; }
        public string JobNumber { get; set; }
        public DateTime Date { get; set; }
        public string Symbol { get; set; }
        public string Data { get; set; }
        /// <summary>
        /// Each int code has a separate Str text field, and nothing here keeps the two in step.
        /// </summary>
        public int UnitType { get; set; }
        public string StrUnitType { get; set; }
        public int Result { get; set; }
        public string StrResult { get; set; }
        public int State { get; set; }
        public string StrState { get; set; }

        // 是否已读
        public bool IsRead { get; set; }
        public DataModel Clone()
        {
            return new DataModel() { Number = this.Number, JobNumber = this.JobNumber, Date = new DateTime( this.Date.Ticks), Symbol = this.Symbol,
                Data = this.Data, UnitType = this.UnitType, StrUnitType = this.StrUnitType, Result = this.Result, 
                StrResult = this.StrResult, State = this.State, StrState = this.StrState
            };
        }
    }
}
