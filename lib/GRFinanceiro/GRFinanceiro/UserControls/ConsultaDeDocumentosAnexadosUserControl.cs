/*
 * A WPF user control that lists the files attached to a record, backed by a view model. Setting
 * DocumentosAnexados raises a change, and the control rebuilds its ListBox from wrapper objects
 * whose ToString gives each shown line. Opening a file passes the selected entry, with Origem and
 * IdOrigem, to DocumentosVinculados.Abre.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DataTransfer.DTO;
using GRBase;
using GRBase.generico.Views;
using GRBase.viewModel;

namespace GRFinanceiro.UserControls
{
    // The documents attached to a record of another module (origin and id), listed by name; a double click or "Abrir" opens one.
    public class DocumentosAnexadosViewModel : VmBase
    {
        private List<ArquivoDTO> documentosAnexados = new List<ArquivoDTO>();

        public List<ArquivoDTO> DocumentosAnexados
        {
            get => documentosAnexados;
            set
            {
                // Null becomes an empty list, so the control's projection never enumerates null.
                documentosAnexados = value ?? new List<ArquivoDTO>();
                notify();
            }
        }

        /// <summary>
        /// IdOrigem and Origem are read when Abre runs, so they must be set before a document is
        /// opened. Changing them does not refresh the list.
        /// </summary>
        public int IdOrigem { get; set; }
        public string Origem { get; set; }

        /// <summary>
        /// The string returned by DocumentosVinculados.Abre is passed through, but the control
        /// ignores it.
        /// </summary>
        public string Abre(ArquivoDTO documento) => DocumentosVinculados.Abre(documento, Origem, IdOrigem);
    }

    public class ConsultaDeDocumentosAnexadosUserControl : UserControl
    {
        private readonly ViewServices viewServices = new ViewServices();
        private readonly ListBox lista = new ListBox { MinHeight = 48, MaxHeight = 120 };

        public ConsultaDeDocumentosAnexadosUserControl()
        {
            ViewModel = new DocumentosAnexadosViewModel();
            // The list is rebuilt on any PropertyChanged, whatever the property name. It stays
            // empty until DocumentosAnexados is first set.
            ViewModel.PropertyChanged += (s, e) =>
                lista.ItemsSource = ViewModel.DocumentosAnexados.Select(d => new Documento { Arquivo = d }).ToList();
            // A double click anywhere in the list, even on empty space, opens the current
            // selection if there is one.
            lista.MouseDoubleClick += (s, e) => AbreSelecionado();
            var btAbrir = new Button { Content = "Abrir", Width = 80, Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Top };
            btAbrir.Click += (s, e) => AbreSelecionado();
            var painel = new DockPanel();
            // The dock side is set before adding. The ListBox, added last, fills the remaining
            // space.
            DockPanel.SetDock(btAbrir, Dock.Right);
            painel.Children.Add(btAbrir);
            painel.Children.Add(lista);
            Content = new GroupBox { Header = "Documentos anexados", Content = painel, Margin = new Thickness(2) };
        }

        public DocumentosAnexadosViewModel ViewModel { get; }

        private void AbreSelecionado()
        {
            // With no selection, nothing happens and the cursor is not touched.
            if (!(lista.SelectedItem is Documento documento)) return;
            try
            {
                viewServices.ShowWaitCursor();
                ViewModel.Abre(documento.Arquivo);
            }
            catch (Exception ex)
            {
                viewServices.ShowError(ex);
            }
            finally
            {
                viewServices.ShowDefaultCursor();
            }
        }

        private class Documento
        {
            public ArquivoDTO Arquivo { get; set; }
            /// <summary>
            /// Each line shows the file name with its extension, the archive date and time, and the
            /// user's name.
            /// </summary>
            public override string ToString() => $"{Arquivo.Nome}{Arquivo.Extensao} - {Arquivo.ArquivadoEm:dd/MM/yyyy HH:mm} - {Arquivo.NomeUsuario}";
        }
    }
}
