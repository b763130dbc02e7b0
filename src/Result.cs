/*
 * Carries a title string and a list of detail strings as a status result.
 */
using System;
using System.Collections.Generic;

namespace TntLib
{
    public class Result
    {
        private String title;
        private List<String> detail;

        public String Title
        {
            get { return title; }
            set { title = value; }
        }

        public List<String> Detail
        {
            get { return detail; }
            set { detail = value; }
        }

        public Result()
        {
            // A new Result reads as "OK" with an empty list, so callers can add details straight
            // away without a null check.
            Title = "OK";
            Detail = new List<String>();
        }
    }
}
