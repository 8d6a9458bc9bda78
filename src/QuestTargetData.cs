/*
 * Parses quest target text into a locale key, a success condition and extra value arguments.
 * Entries are separated by '/' and each is wrapped in one character on both sides, with parts
 * inside separated by '~'. The condition and values are parsed by GlobalParser.
 */
using System.Collections.Generic;

    public class QuestTargetData { 
        
        private static char[] _argSeparator = new char[] { '~' };
        private static char[] _listSeparator = new char[] {'/'};
        
        public QuestTargetData () {
        }
        
        public string LocalKey {
            get;
            private set;
        }
        public List<GlobalValue> Args {
            get;
            private set;
        }
        public GlobalCondition SuccessCondition {
            get;
            private set;
        }
        
        public static List<QuestTargetData> ParseTargetList(string source) {
            // Only the exact text 'none' means no targets; quest rows reach here already
            // lowercased and with spaces removed.
            if (source == "none") {
                return new List<QuestTargetData>();
            }
            
            var list = new List<QuestTargetData>();
            var entries = source.Split(_listSeparator, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in entries) {
                list.Add(ParseSingleTarget(item));
            }
            return list;
        }
        public static QuestTargetData ParseSingleTarget(string source) {
            source = source.Substring(1, source.Length - 2);
            // This split keeps empty parts in place, unlike the list split. With fewer than two
            // parts the result is null, and ParseTargetList still adds it. For '[key~cond]' the
            // target gets key and cond with no Args.
            var values = source.Split(_argSeparator);
            if (values.Length < 2) {
                return null;
            }
            
            var target               = new QuestTargetData();
            target.LocalKey          = values[0];
            target.SuccessCondition  = GlobalParser.ParseCondition(values[1]);
            target.Args              = new List<GlobalValue>();
            
            for (int i = 2; i < values.Length; i++)
            {
                target.Args.Add (GlobalParser.ParseValue(values [i]));
            }
            
            
            return target;
        }
    }
