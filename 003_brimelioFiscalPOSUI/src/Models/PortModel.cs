/*
 * Keeps a port name and its number, parsed after removing every "COM"; a non-numeric remainder
 * makes Int32.Parse throw.
 */
using System;

namespace brimelio.FiscalPOS.UI.Models
{
    public class PortModel
    {
        public int Port { get; set; }
        public string Name { get; set; }
        public PortModel(string inputText)
        {
            Name = inputText;
            Port = Int32.Parse(inputText.Replace("COM", ""));
        }

    }
}
