/*
 * Builds the whole WPF dialog in code: one CheckBox per stock item sorted by name, a filter box
 * that collapses boxes whose label lacks the text, and OK/Cancel buttons. ItensSelecionados reads
 * the checked boxes afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DataTransfer.DTO;

namespace GRBase.selecao.Views
{
    // Checks any number of stock items (WPF); a text filters the list by name or code. OK gives DialogResult true.
    public class SelecaoDeItensDeEstoqueView : Window
    {
        /// <summary>
        /// Each CheckBox keeps its ItemDeEstoqueDTO in Tag, which ItensSelecionados casts back.
        /// </summary>
        private readonly List<CheckBox> marcas;

        public SelecaoDeItensDeEstoqueView(List<ItemDeEstoqueDTO> itens)
        {
            Title = "Selecione os produtos";
            Width = 460;
            Height = 480;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            // The label is the name, plus the code in brackets when there is one, so the filter
            // finds an item by either.
            marcas = itens.OrderBy(i => i.Nome).Select(i => new CheckBox
            {
                Content = string.IsNullOrEmpty(i.Codigo) ? i.Nome : $"{i.Nome} ({i.Codigo})", Tag = i, Margin = new Thickness(4, 2, 4, 2)
            }).ToList();
            var lista = new StackPanel();
            marcas.ForEach(m => lista.Children.Add(m));
            var tbFiltro = new TextBox { Margin = new Thickness(4) };
            tbFiltro.TextChanged += (s, e) =>
            {
                var texto = tbFiltro.Text.Trim().ToUpper();
                // Collapsed boxes keep their check, so items hidden by the filter still count in
                // ItensSelecionados.
                foreach (var marca in marcas)
                    marca.Visibility = texto.Length == 0 || marca.Content.ToString().ToUpper().Contains(texto) ? Visibility.Visible : Visibility.Collapsed;
            };
            var btOk = new Button { Content = "OK", Width = 80, Margin = new Thickness(4), IsDefault = true };
            // IsDefault makes Enter press OK, and IsCancel makes Esc close the window.
            var btCancelar = new Button { Content = "Cancelar", Width = 80, Margin = new Thickness(4), IsCancel = true };
            btOk.Click += (s, e) => DialogResult = true;
            var botoes = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            botoes.Children.Add(btOk);
            botoes.Children.Add(btCancelar);
            var painel = new DockPanel();
            DockPanel.SetDock(tbFiltro, Dock.Top);
            DockPanel.SetDock(botoes, Dock.Bottom);
            painel.Children.Add(tbFiltro);
            painel.Children.Add(botoes);
            // Because it is added last, the ScrollViewer fills the space the DockPanel leaves
            // between the filter and the buttons.
            painel.Children.Add(new ScrollViewer { Content = lista, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = painel;
            Loaded += (s, e) => tbFiltro.Focus();
        }

        /// <summary>
        /// IsChecked is a bool?, so it is compared with true.
        /// </summary>
        public List<ItemDeEstoqueDTO> ItensSelecionados => marcas.Where(m => m.IsChecked == true).Select(m => (ItemDeEstoqueDTO)m.Tag).ToList();
    }
}
