/*
 * Holds one user's entry for a top list, extending BaseUser with registration and last-login
 * times, last IP, activity and score counters, and contact handles. Assigning UserIM spreads the
 * array across the seven contact fields. The per-contact setters do not write back into the array,
 * so UserIM returns whatever array was last assigned.
 */
using System;

namespace ValviNix.BBS.Components
{
    public class ValviNixUserTopList : BaseUser
    {
        /// <summary>
        /// Both timestamps default to the construction time until a loader assigns them.
        /// </summary>
        private DateTime userRegTime = DateTime.Now;
        private int userTopicNum = 0;
        private int userPostNum = 0;
        private int userMoney = 0;
        private int userExperience = 0;
        private int userCP = 0;
        private DateTime userLastLogin = DateTime.Now;
        private string userLastIP = "";
        /// <summary>
        /// Seven empty slots, matching the seven indexes the UserIM setter reads.
        /// </summary>
        private string[] userIM = new string[] { "", "", "", "", "", "", "" };

        public DateTime UserRegTime
        {
            get { return userRegTime; }
            set { userRegTime = value; }
        }

        public DateTime UserLastLogin
        {
            get { return userLastLogin; }
            set { userLastLogin = value; }
        }

        public string UserLastIP
        {
            get { return userLastIP; }
            set { userLastIP = value; }
        }

        public string[] UserIM
        {
            get { return userIM; }
            set
            {
                // The array is stored before its slots are read, so a null or shorter array is
                // already kept when the read throws. With five elements, for example, reading
                // index 5 throws and yahoo and uc keep their old values.
                userIM = value;
                // Slot order is 0 home page, 1 QQ, 2 ICQ, 3 MSN, 4 AIM, 5 Yahoo and 6 UC, so
                // callers must build the array in this order.
                homePage = userIM[0];
                qq = userIM[1];
                icq = userIM[2];
                msn = userIM[3];
                userAIM = userIM[4];
                yahoo = userIM[5];
                uc = userIM[6];
            }
        }

        private string qq = "";
        public string HomePage
        {
            get { return homePage; }
            set { homePage = value; }
        }

        public string QQ
        {
            get { return qq; }
            set { qq = value; }
        }

        public string ICQ
        {
            get { return icq; }
            set { icq = value; }
        }

        public string MSN
        {
            get { return msn; }
            set { msn = value; }
        }
        public string UserAIM
        {
            get { return userAIM; }
            set { userAIM = value; }
        }
        public string Yahoo
        {
            get { return yahoo; }
            set { yahoo = value; }
        }

        public string UC
        {
            get { return uc; }
            set { uc = value; }
        }

        /// <summary>
        /// Field initializers run before any constructor whatever their textual position, so
        /// placing these fields after the properties does not matter.
        /// </summary>
        private string homePage = "";
        private string icq = "";
        private string msn = "";
        private string userAIM = "";
        private string yahoo = "";
        private string uc = "";

        public int UserTopicNum
        {
            get { return userTopicNum; }
            set { userTopicNum = value; }
        }

        public int UserPostNum
        {
            get { return userPostNum; }
            set { userPostNum = value; }
        }

        public int UserMoney
        {
            get { return userMoney; }
            set { userMoney = value; }
        }

        public int UserExperience
        {
            get { return userExperience; }
            set { userExperience = value; }
        }

        public int UserCP
        {
            get { return userCP; }
            set { userCP = value; }
        }
    }
}
