/*
 * Describes a navigation target through its page type, name, optional data, modal and animation
 * flags, and an optional setup action.
 */
using System;
using Xamarin.Forms;

namespace belroRel 
{
    public class PageScenario
    {

        public bool IsPage { get; set; } = true;

        public string Name { get; set; }

        public Type PageType { get; set; }

        public object Data { get; set; }

        public bool Modal { get; set; }

        /// <summary>
        /// IsPage and Animate default to true. The parameterless constructor keeps both defaults
        /// for initializer syntax, while the full constructor overwrites Animate from its argument.
        /// </summary>
        public bool Animate { get; set; } = true;

        public Action Setup { get; set; }

        public PageScenario(
            Type pageType,
            string name,
            object data = null,
            bool modal = false,
            bool animate = true,
            Action setup = null)
        {
            PageType = pageType;
            Name = name;
            Data = data;
            Modal = modal;
            Animate = animate;
            Setup = setup;
        }

        public PageScenario() {}
    }
}
