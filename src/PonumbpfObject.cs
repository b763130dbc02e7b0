/*
 * Internal data holder visible only inside this assembly, made of thirteen string values. Each
 * value is exposed through a get/set property over a private field whose name differs only in the
 * case of its first letter. Nothing is validated, converted or defaulted, so every value reads
 * null until it is set. The class has no behaviour of its own, so any caller can overwrite any
 * value at any time.
 */
namespace TntLib
{
    internal class PonumbpfObject
    {
        private string pnproN;
        private string pnpono;
        private string pnseqN;
        private string pndelt;
        private string pnaddu;
        private string pnaddA;
        private string pnaddt;
        private string pnchgu;
        private string pnchgA;
        private string pnchgt;
        private string pndelu;
        private string pndelA;
        private string pndetm;

        /// <summary>
        /// The parameterless constructor assigns nothing, which leaves all thirteen fields null.
        /// </summary>
        public PonumbpfObject() { }

        public string PnproN
        {
            get { return pnproN; }
            set { pnproN = value; }
        }

        public string Pnpono
        {
            get { return pnpono; }
            set { pnpono = value; }
        }

        public string PnseqN
        {
            get { return pnseqN; }
            set { pnseqN = value; }
        }

        public string Pndelt
        {
            get { return pndelt; }
            set { pndelt = value; }
        }

        public string Pnaddu
        {
            get { return pnaddu; }
            set { pnaddu = value; }
        }

        public string PnaddA
        {
            get { return pnaddA; }
            set { pnaddA = value; }
        }

        public string Pnaddt
        {
            get { return pnaddt; }
            set { pnaddt = value; }
        }

        public string Pnchgu
        {
            get { return pnchgu; }
            set { pnchgu = value; }
        }

        public string PnchgA
        {
            get { return pnchgA; }
            set { pnchgA = value; }
        }

        public string Pnchgt
        {
            get { return pnchgt; }
            set { pnchgt = value; }
        }

        public string Pndelu
        {
            get { return pndelu; }
            set { pndelu = value; }
        }

        public string PndelA
        {
            get { return pndelA; }
            set { pndelA = value; }
        }

        public string Pndetm
        {
            get { return pndetm; }
            set { pndetm = value; }
        }
    }
}
