/*
 * Builds the text that follows a SELECT by chaining calls: And and Or append a connector and a
 * condition, Where sets the keyword before the first condition, Asc and Desc grow an ORDER BY
 * clause, and ToString joins them. A subclass supplies Select, which runs the query, and Exist is
 * built on it. The collected conditions and ordering stay on the object until End clears them, so
 * one instance is reused only after End.
 */
using DigiBook.Entity;
using System.Collections.Generic;
using System.Linq;

namespace DigiBook.Db
{

    /// <summary>
    /// Select is left to subclasses; JSResDataDB runs it against its res table.
    /// </summary>
    public abstract class Filter
    {
        /// <summary>
        /// Each pair holds the connector (" AND " or " OR ") and the condition text; the connector
        /// of the first pair is never emitted.
        /// </summary>
        List<KeyValuePair<string, string>> Condition;
        private string SQLCommand;
        private string OrderBy;
        public abstract List<JSResData> Select();

        public Filter()
        {
            Condition = new List<KeyValuePair<string, string>>();
            SQLCommand = "";
            OrderBy = "";

        }

        /// <summary>
        /// 并列
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public Filter And(string command)
        {
            // Null or empty conditions are skipped, so optional criteria can be chained without
            // checks at the call site.
            if (!string.IsNullOrEmpty(command))
            {
                Condition.Add(new KeyValuePair<string, string>(" AND ", command));
            }
            return this;
        }

        /// <summary>
        /// 或者
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public Filter Or(string command)
        {
            if (!string.IsNullOrEmpty(command))
            {
                Condition.Add(new KeyValuePair<string, string>(" OR ", command));
            }
            return this;
        }

        /// <summary>
        /// 并列
        /// </summary>
        /// <param name="groupCommand"></param>
        /// <returns></returns>
        public Filter And(Filter groupCommand)
        {
            string commandText = groupCommand.ToString();
            if (!string.IsNullOrEmpty(commandText))
            {
                // The group is rendered with its own ToString and wrapped in parentheses, e.g. a
                // group holding a=1 OR b=2 adds AND (a=1 OR b=2); its keyword is empty unless
                // Where was called on the group.
                Condition.Add(new KeyValuePair<string, string>(" AND ", "(" + commandText + ")"));
            }
            return this;
        }

        /// <summary>
        /// 或者
        /// </summary>
        /// <param name="groupCommand"></param>
        /// <returns></returns>
        public Filter Or(Filter groupCommand)
        {
            string commandText = groupCommand.ToString();
            if (!string.IsNullOrEmpty(commandText))
            {
                Condition.Add(new KeyValuePair<string, string>(" OR ", "(" + commandText + ")"));
            }
            return this;
        }

        public Filter Where()
        {
            // Only sets the prefix for the first condition; the next ToString resets it to empty.
            this.SQLCommand = " WHERE ";
            return this;
        }

        /// <summary>
        /// Clears conditions, ordering and prefix so the object can build a new query; ListByFilter
        /// in JSResDataDB calls it after every Select.
        /// </summary>
        public void End()
        {
            this.SQLCommand = "";
            this.OrderBy = "";
            Condition?.Clear();
        }

        public Filter Asc(string order)
        {
            // The first call opens the clause and later calls append with a comma, so
            // Asc("page").Desc("x") gives ORDER BY page ASC ,x DESC.
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " ORDER BY " + order + " ASC ";
            }
            else
            {
                OrderBy += "," + order + " ASC ";
            }
            return this;
        }

        public Filter Desc(string order)
        {
            if (string.IsNullOrEmpty(OrderBy))
            {
                OrderBy = " ORDER BY " + order + " DESC ";
            }
            else
            {
                OrderBy += "," + order + " DESC ";
            }
            return this;
        }

        public bool Exist()
        {
            // Runs the whole query just to test for rows; in JSResDataDB this also clears the
            // filter.
            return Select().Count() > 0;
        }

        public int Count
        {
            get
            {
                // Number of chained conditions, not of result rows.
                return Condition.Count();
            }
        }

        public override string ToString()
        {
            string commandText = "";
            // With no conditions the result is empty, so any ORDER BY collected so far is not
            // emitted either.
            if (Count == 0)
            {
                SQLCommand = "";
                return SQLCommand;
            }
            foreach (var item in Condition)
            {
                // The first condition gets the keyword instead of its connector:
                // Where().And("a=1").Or("b=2") yields WHERE a=1 OR b=2.
                if (string.IsNullOrEmpty(commandText))
                {
                    commandText += SQLCommand + item.Value;
                }
                else
                {
                    commandText += item.Key + item.Value;
                }
            }
            // A second ToString without Where yields the conditions with no WHERE; conditions and
            // ordering remain until End.
            SQLCommand = "";
            return commandText + OrderBy;
        }
    }
}
