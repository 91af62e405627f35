using System;

namespace AOCrafter.Core
{
    /// <summary>
    /// Thrown when a skill a process needs is missing from the character's skill list.
    /// </summary>
    public class SkillNotSetException : Exception
    {
        private SkillName mSkill;

        public SkillNotSetException(SkillName skill)
            : base(string.Format("{0} is not set.", Core.Skill.GetName(skill)))
        {
            mSkill = skill;
        }

        public SkillName Skill
        {
            get { return mSkill; }
        }
    }
}
