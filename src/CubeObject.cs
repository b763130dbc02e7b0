/*
 * Carries one cube measurement for a pro number as five strings, which CubePro quotes and writes
 * into CUBEPF columns as text without parsing them as numbers.
 */
using System;

namespace TntLib
{
    public class CubeObject
    {
        private String proNo;
        private String pieces;
        private String length;
        private String width;
        private String height;

        /// <summary>
        /// Every field starts null; CubePro.Quote turns a null into an empty literal when the
        /// insert is built.
        /// </summary>
        public CubeObject() { }

        public String ProNo
        {
            get { return proNo; }
            set { proNo = value; }
        }

        public String Pieces
        {
            get { return pieces; }
            set { pieces = value; }
        }

        public String Length
        {
            get { return length; }
            set { length = value; }
        }

        public String Width
        {
            get { return width; }
            set { width = value; }
        }

        public String Height
        {
            get { return height; }
            set { height = value; }
        }
    }
}
