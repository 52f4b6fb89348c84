// Stand-in for the PlayStation Mobile SDK (Sce.PlayStation.Core.Services): a billing stand-in that
// answers unpaid. Every request finishes at once; no product ever has a valid ticket.
using System.Collections.Generic;
using Sce.PlayStation.Core.Environment;

namespace Sce.PlayStation.Core.Services
{
    public class InAppPurchaseProduct
    {
        internal InAppPurchaseProduct(string label)
        {
            Label = label;
        }

        public string Label { get; }
        /// <summary>
        /// This stub always gives this fixed price; the SDK reports the price the store gives.
        /// </summary>
        public string Price { get { return "$0.99"; } }
        public bool IsTicketValid { get { return false; } }
    }

    public class InAppPurchaseDialog
    {
        public CommonDialogState State { get; private set; }
        public CommonDialogResult Result { get; private set; }
        public List<InAppPurchaseProduct> ProductList { get; } = new List<InAppPurchaseProduct>();
        public bool IsTicketInfoComplete { get; private set; }

        public void GetProductInfo(string[] labels)
        {
            ProductList.Clear();
            foreach (string label in labels)
                ProductList.Add(new InAppPurchaseProduct(label));
            Finish();
        }

        public void GetTicketInfo()
        {
            IsTicketInfoComplete = true;
            Finish();
        }

        // the stand-in takes no payment: the product stays unbought
        public void Purchase(string label)
        {
            Finish();
        }

        private void Finish()
        {
            State = CommonDialogState.Finished;
            Result = CommonDialogResult.OK;
        }
    }
}
