/*
 * Describes one entry of a nested options menu: its text, an option kind, an optional action and
 * its child entries. Only the full constructor replaces a null child list with an empty array; the
 * parameterless one leaves Children null.
 */
using System;
using brimelio.FiscalPOS.UI.ViewModels;

namespace brimelio.FiscalPOS.UI.Models
{
    public class OptionItem
    {
        public OptionItem[] Children { get; set; }
        public string Text { get; set; }
        public OptionsViewModel.OptionEnum OptionType { get; set; }
        public Action Select { get; set; }

        public OptionItem()
        {}

        public OptionItem(string text, Action select = null, OptionsViewModel.OptionEnum optionType = OptionsViewModel.OptionEnum.None, OptionItem[] children = null)
        {
            Text = text;
            Select = select;
            OptionType = optionType;
            Children = children ?? new OptionItem[]{};
        }
    }
}
