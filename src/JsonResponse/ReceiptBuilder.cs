using MelveDex.Domain;
using MelveDex.Domain.EFT;
using System.Collections.Generic;

namespace MelveDex.Plugin.Velnemex.Switch.JsonResponse
{
    class ReceiptBuilder
    {
        public int LineWidth { get; set; }

        public string UserFieldOnReceipt { get; set; }

        // A receipt text whose key ends in "_customer" belongs to the customer's receipt only, one ending in
        // "_merchant" to the merchant's only, any other to both.
        public Receipt CreateReceipt(ReceiptType type, Dictionary<string, string> texts, bool mandatoryToPrint)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.CreateReceipt");
            string otherReceipt = type == ReceiptType.Customer ? "_merchant" : "_customer";
            List<string> lines = new List<string>();
            AddText(lines, UserFieldOnReceipt);
            foreach (KeyValuePair<string, string> text in texts)
            {
                if (!text.Key.EndsWith(otherReceipt))
                    AddText(lines, text.Value);
            }
            return new Receipt { ReceiptType = type, Lines = lines, MandatoryToPrint = mandatoryToPrint };
        }

        // Lays out each line of the text in lines of at most LineWidth characters, broken at a space where there is one.
        private void AddText(List<string> lines, string text)
        {
            foreach (string line in text.Split('\n'))
            {
                string rest = line.TrimEnd('\r');
                while (rest.Length > LineWidth)
                {
                    int cut = rest.LastIndexOf(' ', LineWidth);
                    if (cut <= 0)
                        cut = LineWidth;
                    lines.Add(rest.Substring(0, cut).TrimEnd());
                    rest = rest.Substring(cut).TrimStart();
                }
                lines.Add(rest);
            }
        }
    }
}
