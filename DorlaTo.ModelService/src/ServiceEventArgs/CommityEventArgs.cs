/*
 * Event arguments that carry a BookModel, assigned by the constructor and still publicly settable.
 */
using System;
using DorlaTo.Model.CommidityModel;
using System.Windows.Forms;

namespace DorlaTo.ModelService.ServiceEventArgs
{
    public class CommityEventArgs : EventArgs
    {
        public BookModel Book { get; set; }
        public CommityEventArgs(BookModel book)
        {
            Book = book;
        }
    }
}
