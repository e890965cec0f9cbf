/*
 * Keeps the list of label templates and saves it as XML at App.LabelTemplatesXmlPath. Load reads
 * that file and falls back to the built-in resource list when the file is missing or cannot be
 * read. The overload that takes label types then adds an empty template for every type that has
 * none. Add, Remove and Clear set a dirty flag, and Save writes only while it is set. Add and
 * Remove also write or delete each template's own label file.
 */
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace DYMO.CALROREX
{
    public class LabelTemplateManager
    {
        private LabelTemplates _templates;
        /// <summary>
        /// Cleared by both Load overloads and never cleared by Save, so after one change every
        /// later Save writes the file again.
        /// </summary>
        private bool _isModified;

        public IEnumerable<TemplateInfo> Templates => _templates.Templates;

        public LabelTemplateManager()
        {
            _templates = new LabelTemplates();
            _isModified = false;
        }

        public void Load()
        {
            bool loadDefaultTemplates = true;

            if (File.Exists(App.LabelTemplatesXmlPath))
            {
                try
                {
                    Trace.TraceInformation("LabelTemplateManager.Load(): loading '{0}'", App.LabelTemplatesXmlPath);
                    using (FileStream templateManagerStream = new FileStream(App.LabelTemplatesXmlPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        _templates.Load(templateManagerStream);
                    }
                    // Set only after the user file has loaded without an exception; any failure
                    // leads to the built-in list below.
                    loadDefaultTemplates = false;
                }
                catch (Exception ex)
                {
                    Trace.TraceError("LabelTemplateManager.Load(): unable to load '{0}': {1}", App.LabelTemplatesXmlPath, ExceptionUtils.GetExceptionTraceInfo(ex));
                }
            }

            if (loadDefaultTemplates)
            {
                Trace.TraceInformation("LabelTemplateManager.Load(): loading build-in templates");
                // Emptied first so entries from a half-finished user load are not mixed with the
                // defaults.
                _templates.Clear();
                _templates.Load(App.GetResourceStream("LabelTemplates/LabelTemplates.xml").Stream);
            }

            _isModified = false;
        }

        public void Load(LabelTypes labelTypes, CalrorexPrinter currentPrinter)
        {
            Load();
            // No widget creator is passed, so these empty templates get no default objects.
            LoadEmptyTemplatesForLabelTypes(labelTypes, currentPrinter, null);
            // Reset again so the generated empty templates alone do not cause Save to write the
            // file.
            _isModified = false;
        }

        public void Save()
        {
            if (!_isModified)
            {
                return;
            }

            // FileMode.Create overwrites any existing file with the full current list.
            using (FileStream templatesStream = new FileStream(App.LabelTemplatesXmlPath, FileMode.Create))
            {
                _templates.Save(templatesStream);
            }
        }

        public void Clear()
        {
            _templates.Clear();
            _isModified = true;
        }

        public TemplateInfo Add(Label labelTemplate, string fileName)
        {
            return Add(labelTemplate, fileName, false);
        }

        /// <summary>
        /// Writes the label to fileName before updating the list, so if that write throws, the list
        /// stays unchanged but the dirty flag is already set. The new entry goes to the front of
        /// the list.
        /// </summary>
        public TemplateInfo Add(Label labelTemplate, string fileName, bool saveTemplatesFile)
        {
            _isModified = true;
            labelTemplate.Save(fileName);
            TemplateInfo templateInfo = new TemplateInfo(labelTemplate, fileName);
            _templates.AddFirst(templateInfo);

            if (saveTemplatesFile)
            {
                this.Save();
            }

            return templateInfo;
        }

        public void Remove(TemplateInfo info)
        {
            Remove(info, false, false, null);
        }

        /// <summary>
        /// Built-in entries never touch the disk, because their file name is a resource name. If
        /// the label file cannot be deleted, the failure is only logged and the entry is still
        /// removed. When addEmptyIfRemovedLast is set and no remaining template shares the removed
        /// label's id, an empty template for that label type is appended. This happens after any
        /// Save, so that placeholder is not written by this call.
        /// </summary>
        public void Remove(TemplateInfo info, bool saveTemplatesFile, bool addEmptyIfRemovedLast, LabelTypes labelTypes)
        {
            if (!info.IsBuiltIn && File.Exists(info.FileName))
            {
                try
                {
                    File.Delete(info.FileName);
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning("LabelTemplateManager.Remove(): unable to delete file '{0}': {1}", info.FileName, ExceptionUtils.GetExceptionTraceInfo(ex));
                }
            }
            _isModified = true;
            // If the exact instance is not in the list, the first entry with the same file name is
            // removed instead.
            if (!_templates.Remove(info))
            {
                _templates.Remove(
                    DYMO.Common.FP.Find<TemplateInfo>(
                        _templates,
                        (ti) => (ti.FileName == info.FileName)
                    ).First
                );
            }

            if (saveTemplatesFile)
            {
                this.Save();
            }

            if (addEmptyIfRemovedLast && info.LabelTemplate != null && labelTypes != null)
            {
                bool found = DYMO.Common.FP.Exists<TemplateInfo>(
                    _templates,
                    (ti) => (ti.LabelTemplate != null && ti.LabelTemplate.Info.Id == info.LabelTemplate.Info.Id)
                );
                if (!found)
                {
                    // Finds the removed template's label type by label id; if the id is no longer
                    // among the types, nothing is added.
                    LabelType lt = DYMO.Common.FP.Find<LabelType>(
                        labelTypes.Types,
                        (l) => (l.LabelInfo.Info.Id == info.LabelTemplate.Info.Id)
                    ).First;
                    if (lt != null)
                    {
                        Label newEmptyLabel = CreateEmptyLabelTemplate(lt);
                        if (newEmptyLabel != null)
                        {
                            _templates.Add(new TemplateInfo(newEmptyLabel, false));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each label type with no template of the same label id, creates an empty template,
        /// lets the optional delegate add objects for the given printer, and appends it. This does
        /// not set the dirty flag, and a null labelTypes does nothing.
        /// </summary>
        internal void LoadEmptyTemplatesForLabelTypes(LabelTypes labelTypes, CalrorexPrinter printer, CreateDefaultWidgetOnTemplateDelegate labelObjectCreator)
        {
            if (labelTypes == null)
            {
                return;
            }
            foreach (LabelType type in labelTypes.Types)
            {
                bool found = DYMO.Common.FP.Exists<TemplateInfo>(_templates, 
                    (ti) => (ti.LabelTemplate != null && ti.LabelTemplate.Info.Id == type.LabelInfo.Info.Id));
                if (!found)
                {
                    Label empty = LabelTemplateManager.CreateEmptyLabelTemplate(type);
                    if (labelObjectCreator != null)
                    {
                        labelObjectCreator(empty, printer);
                    }
                    _templates.Add(new TemplateInfo(empty, false));
                }
            }
        }

        /// <summary>
        /// Builds a blank die-cut label when the type's info is DieCutLabelInfo. Any other info
        /// becomes a continuous label in fixed-length mode with length 480.0. Both use the type's
        /// paper orientation.
        /// </summary>
        internal static Label CreateEmptyLabelTemplate(LabelType labelType)
        {
            Label empty;
            if (labelType.LabelInfo.Info is DieCutLabelInfo)
            {
                empty = new DieCutLabel(labelType.PaperOrientation, (labelType.LabelInfo.Info as DieCutLabelInfo), null, null, false);
            }
            else
            {
                empty = new ContinuousLabel(labelType.PaperOrientation, (labelType.LabelInfo.Info as ContinuousLabelInfo), LabelLengthMode.Fixed, 480.0);
            }
            return empty;
        }

        /// <summary>
        /// Forwards the culture change to every template so names and built-in text refresh.
        /// </summary>
        internal void CultureUpdated()
        {
            foreach (TemplateInfo info in Templates)
            {
                info.CultureUpdated();
            }
        }

        internal delegate void CreateDefaultWidgetOnTemplateDelegate(Label template, CalrorexPrinter printer);
    }
}
